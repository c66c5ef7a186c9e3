/*
 * Forwards a state string, together with this object's transform, to the assigned Lua function;
 * nothing happens while func is null.
 */
using gcloud_voice;
using LuaInterface;
using UnityEngine;

/// <summary>
/// lua相关回调
/// </summary>
public class LuaCallback : MonoBehaviour
{
    public LuaFunction func;

    public void Call(string state)
    {
        if (func != null)
        {
            func.Call(this.transform, state);
        }
    }
}
