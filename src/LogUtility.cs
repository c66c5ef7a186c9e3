/*
 * Declares an empty class with only a parameterless constructor and no other members.
 */
using UnityEngine;

public class LogUtility {

	public LogUtility () {
	}

}
