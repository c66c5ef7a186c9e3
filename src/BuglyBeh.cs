/*
 * Defines a MonoBehaviour that holds one static callback object, whose nested class derives from
 * BuglyCallback and overrides its application-log handler.
 */
using UnityEngine;  
using LuaInterface;

public class BuglyBeh : MonoBehaviour  
{  
    private static readonly CallbackDelegate _instance = new CallbackDelegate(); 

    private class CallbackDelegate : BuglyCallback{ 
        public override void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type) {
        } 
    } 

} 
