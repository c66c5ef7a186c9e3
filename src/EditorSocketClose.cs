/*
 * Unity component whose OnApplicationQuit handler runs no code when the application quits.
 */
using LuaFramework;
using UnityEngine;

public class EditorSocketClose : MonoBehaviour {

    private void OnApplicationQuit()
    {
    }
}
