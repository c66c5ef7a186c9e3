/*
 * Scales the attached object's x and y by Main.iScale once when it starts, leaving z unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LuaInterface;
using LuaFramework;

namespace LuaFramework
{
    public class ScaleToScreen : MonoBehaviour
    {
        void Start()
        {
			Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(scale.x * Main.iScale.x, scale.y * Main.iScale.y, scale.z);
        }
    }

}
