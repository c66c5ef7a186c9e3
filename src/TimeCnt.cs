/*
 * Holds one shared float counter in a static field, starting at zero.
 */
using UnityEngine;


public class TimeCnt 
{
	public static float timeCnt = 0;	
}
