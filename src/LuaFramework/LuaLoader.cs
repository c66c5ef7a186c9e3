/*
 * Single LuaFileUtils subclass: the static inst field builds it once, and its constructor
 * registers it as Instance with zip loading enabled.
 */
using LuaInterface;
using UnityEngine;

namespace LuaFramework
{
    public class LuaLoader : LuaFileUtils
    {
        private LuaLoader()
        {
            Instance = this;
            beZip = true;
        }

        public static LuaLoader inst = new LuaLoader();


    }
}
