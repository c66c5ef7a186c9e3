/*
 * Caches loaded asset bundles and the assets taken from them in static dictionaries. Bundles are
 * keyed by bundle name, and assets by bundle name joined with asset name. LoadAsset and its typed,
 * batch and coroutine variants check the asset cache first. On a miss they get the bundle through
 * LoadAssetBundle, which opens it from the data path or the current module folder on first use.
 * AddBundle registers bundles opened elsewhere, sending lua bundles to LuaLoader instead, and
 * records an md5 that IsLoaded compares against; the unload methods drop both the bundle and its
 * md5. LoadPrefab instantiates a cached prefab under a parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using LuaInterface;
using Object = UnityEngine.Object;

namespace LuaFramework {
    /// <summary>
    /// 打包简单资源管理器
    /// </summary>
    public class ResourceManager
    {     
        /// <summary>
        /// Bundles by name without the .u3d suffix; filled by AddBundle and LoadAssetBundle, and
        /// emptied one entry at a time by the unload methods.
        /// </summary>
        private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Loaded assets keyed by bundleName + assetName with no separator, so bundle "a" with
        /// asset "bc" and bundle "ab" with asset "c" share the key "abc". Only ClearAssetList
        /// empties it; unloading a bundle leaves its entries here.
        /// </summary>
        private static Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();

        /// <summary>
        /// 记录md5值
        /// </summary>
        private static Dictionary<string, string> md5s = new Dictionary<string, string>();

        /// <summary>
        /// Registers a bundle opened by the caller: "ui.u3d" becomes "ui". A name ending in lua,
        /// such as "game_lua", goes to LuaLoader and is not stored here, so no md5 is kept for it.
        /// Other bundles replace any earlier entry with the same name, and an empty md5 leaves the
        /// previous md5 record in place.
        /// </summary>
        public static void AddBundle(string name, AssetBundle bundle, string md5,bool isGameModule)
        {
            name = name.Replace(".u3d", string.Empty);

            if (name.EndsWith("lua"))
            {
                LuaLoader.inst.AddSearchBundle(name, bundle,isGameModule);
            }
            else
            {
                bundle.name = name.ToLower();
                bundles[name] = bundle;

                if (string.IsNullOrEmpty(md5))
                {
                    return;
                }

                if (md5s.ContainsKey(name))
                {
                    md5s[name] = md5;
                }
                else
                {
                    md5s.Add(name, md5);
                }
            }
        }

        /// <summary>
        /// Unloads with true, which also destroys objects already loaded from the bundle, then
        /// forgets the bundle and its md5; names that are not registered are ignored.
        /// </summary>
        public static void UnloadBundle(string name)
        {
           
            name = name.Replace(".u3d", string.Empty);

            if (bundles.ContainsKey(name))
            {
                Util.Log("---卸载bundle资源-----UnloadBundle-------name:" + name);
                bundles[name].Unload(true);
                bundles.Remove(name);

                if (md5s.ContainsKey(name))
                {
                    md5s.Remove(name);
                }
            }
        }

        /// <summary>
        /// True only when the bundle is registered and its recorded md5 equals the given one, so a
        /// bundle added with an empty md5 and no earlier record reports false.
        /// </summary>
        public static bool IsLoaded(string name, string md5)
        {
            name = name.Replace(".u3d", string.Empty);
            if (!bundles.ContainsKey(name) || !md5s.ContainsKey(name))
            {
                return false;
            }

            string trueMd5 = md5s[name];
            if (trueMd5 == md5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like UnloadBundle this drops the md5 record, so a later AddBundle without md5 does not
        /// pass IsLoaded against the old value.
        /// </summary>
        public static void UnloadBundleBool(string name, bool unloadAllLoadedObjects)
        {
           
            name = name.Replace(".u3d", string.Empty);
            if (bundles.ContainsKey(name))
            {
                // With false, objects already loaded from the bundle stay alive after the bundle
                // itself is released.
                bundles[name].Unload(unloadAllLoadedObjects);
                bundles.Remove(name);

                if (md5s.ContainsKey(name))
                {
                    md5s.Remove(name);
                }
            }
        }

        /// <summary>
        /// 释放单个指定资源
        /// </summary>
        /// <param name="asset"></param>
        public static void UnloadAsset(UnityEngine.Object asset) {
            Resources.UnloadAsset(asset);
        }

        /// <summary>
        /// 清理bundle的缓存资源
        /// </summary>
        public static void ClearAssetList() {
            Resources.UnloadUnusedAssets();
            assets.Clear();
        }

        /// <summary>
        /// 载入AssetBundle
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static AssetBundle LoadAssetBundle(string fileName) {
            // The file name is turned into a bundle key first, so "ui/login" and "ui/menu" both
            // map to res_ui and share one bundle.
            string bundleName = GetBundName(fileName);

            AssetBundle bundle = null;
            // On a cache miss the shared data path is tried before the current module's folder;
            // the first file found is opened and cached, and on failure nothing is cached, so
            // later calls retry both paths.
            if (!bundles.ContainsKey(bundleName)) {
                string pathUrl = Util.dataPath + bundleName + ".u3d";  //原生路径资源
                string fileNameUrl = Util.dataPath + AppInfo.moduleName + "/" + bundleName + ".u3d";  //模块资源
                if (Util.HasFile(pathUrl))
                {
                    bundle = AssetBundle.LoadFromFile(pathUrl);
                    bundles.Add(bundleName, bundle);
                }
                else if (Util.HasFile(fileNameUrl))
                {
                    bundle = AssetBundle.LoadFromFile(fileNameUrl);
                    bundles.Add(bundleName, bundle);
                }
                else {
                    Util.LogError("---------------" + pathUrl + "不存在--------------传入bund路径为：" + fileName);
                    return null;
                }
            }
            else {
                bundles.TryGetValue(bundleName, out bundle);
            }
            return bundle;
        }

        /// <summary>
        /// 通过文件名 获取BundName
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetBundName(string fileName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("res_");
            // Keeps only the directory part and joins its segments with underscores:
            // "UI/Login/Panel" gives res_ui_login. A name with no slash, or whose only slash is at
            // index 0, is used whole: "Sound" gives res_sound and "/a" gives res_/a.
            int index = fileName.LastIndexOf('/');
            if (index > 0)
            {
                sb.Append(fileName, 0, index);
                return sb.ToString().Replace("/", "_").ToLower();
            }
            sb.Append(fileName);
            return sb.ToString().ToLower();
        }
        

        /// <summary>
        /// "none" acts as a sentinel asset name that yields null without touching any bundle.
        /// </summary>
        public static Object LoadAsset(string bundleName, string assetName)
        {
            if ("none" == assetName)
            {
                return null;
            }
           return LoadAsset<Object>(bundleName, assetName);
        }

        /// <summary>
        /// 加载sprite资源
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="assetName"></param>
        /// <returns></returns>
        public static Sprite LoadAssetSprite(string bundleName, string assetName)
        {
            if ("none" == assetName)
            {
                return null;
            }
            return LoadAsset<Sprite>(bundleName, assetName);
        }

        /// <summary>
        /// Loads every asset in the bundle resolved from bundleName, without reading or filling the
        /// asset cache; returns null when the bundle file cannot be found.
        /// </summary>
        public static Object[] LoadAtlas(string bundleName) {
            AssetBundle bundle = LoadAssetBundle(bundleName);          
            if (bundle != null)
            {
                Object[] obj = bundle.LoadAllAssets();
                if (obj != null)
                {
                    return obj;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// A name with both a slash and a dot gets the bundle's lower-cased name prepended with no
        /// separator, so bundle "res_ui" and "/a.png" give "res_ui/a.png". A slash with no dot
        /// keeps only the last segment, so "ui/login" gives "login". Names without a slash pass
        /// through, and every result is lower-cased.
        /// </summary>
        private static string GetAssetName(AssetBundle bundle, string assetName)
        {
            //去掉路径信息，只保留文件名
          
            if (assetName.IndexOf('/') >= 0)
            {
                if (assetName.IndexOf('.') >=0)
                {
                    assetName = bundle.name + assetName;
                }
                else {
                    assetName = assetName.Substring(assetName.LastIndexOf('/') + 1);
                }
            }

            return assetName.ToLower();
        }
        public static T LoadAsset<T>(string bundleName, string assetName) where T : UnityEngine.Object
        {
            if ("none" == assetName)
            {
                return null;
            }
            UnityEngine.Object asset = null;
            // A cache hit must be a T; a cached object of another type falls through to a fresh
            // bundle load, whose result then replaces the cache entry.
            assets.TryGetValue(bundleName + assetName, out asset);

            if (asset != null && asset is T)
            {
                return asset as T;
            }

            AssetBundle bundle = LoadAssetBundle(bundleName);
            if (bundle != null)
            {
                // Misses are not cached, so an asset absent from the bundle is looked up again on
                // every call.
                T obj = bundle.LoadAsset<T>(GetAssetName(bundle, assetName));
                if (null != obj)
                {
                    assets[bundleName + assetName] = obj;
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads synchronously in list order and passes one array to the Lua callback. Slots whose
        /// asset was missing or named "none" hold null, so positions match assetNameList.
        /// </summary>
        public static void LoadAssets(string bundleName, string[] assetNameList, LuaFunction callback)
        {
            List<UnityEngine.Object> retList = new List<UnityEngine.Object>();

            for (int i = 0; i < assetNameList.Length; i++)
            {
                UnityEngine.Object ret = ResourceManager.LoadAsset(bundleName, assetNameList[i]);
                retList.Add(ret);
            }

            if (callback != null)
            {
                callback.Call(new object[] { retList.ToArray()});
            }
        }

        /// <summary>
        /// Takes the prefab from editor directories when both editor flags are set, otherwise from
        /// the bundle through the asset cache, then instantiates a copy so the cached prefab itself
        /// is not reparented.
        /// </summary>
        public static Transform LoadPrefab(string bundleName, string prefabName,  Transform parent = null, string name = null)
        {
            if (parent == null)
            {
                // Defaults to the UI root; the instance is named name, or prefabName when none is
                // given.
                parent = Main.inst.UIRoot;
            }
            if (name == null)
            {
                name = prefabName;
            }

            GameObject item = null;
            if (AppConst.LoadPrefabEditorMode && Util.IsEditorMode)
            {
                item = LoadPrefabEditorMode(prefabName);
            }
            else
            {
                item = GetPrefab(bundleName, prefabName);
            }

            if (item == null)
            {
                Debug.LogError("Load Asset Error" + bundleName + "    " + prefabName);
                return null;
            }

            // SetParent with false keeps the prefab's local position, rotation and scale relative
            // to the new parent; the layer is set to Default on the root object only.
            GameObject go = GameObject.Instantiate(item);
            go.name = name;
            go.layer = LayerMask.NameToLayer("Default");
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        static GameObject LoadPrefabEditorMode(string prefabName)
        {
            GameObject item = null;

            //首先从大厅查找
            for (int i = 0; i < AppConst.HallPrefabPath.Count; i++)
            {
                item = LoadPrefabByDirectory(AppConst.HallPrefabPath[i], prefabName);
                if (null != item)
                {
                    return item;
                }
            }

            //获取游戏模块里的路径
            List<string> list = AppConst.GetCurrentGameModulePrefabPath();
            for (int i = 0; i < list.Count; i++)
            {
                item = LoadPrefabByDirectory(list[i], prefabName);
                if (null != item)
                {
                    return item;
                }
            }
       
            return null;
        }

        static GameObject LoadPrefabByDirectory(string dir, string prefabName)
        {
            return null;
        }


		/// <summary>
		/// Goes through the non-generic LoadAsset, so the asset is cached as UnityEngine.Object and
		/// cast here; an asset that is not a GameObject gives null.
		/// </summary>
		static GameObject GetPrefab(string bundleName, string prefabName)
		{
            return LoadAsset(bundleName, prefabName) as GameObject; 
        }

        /// <summary>
        /// 异步加载资源
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="assetNameList"></param>
        /// <param name="callback"></param>
        public static void LoadAssetsAsync(string bundleName, string[] assetNameList, LuaFunction callback)
        {
            // Returns at once; the coroutine runs on Main and the callback fires after the last
            // asset arrives, possibly several frames later.
            Main.inst.StartCoroutine(OnLoadAssets(bundleName, assetNameList, callback));
        }

        /// <summary>
        /// 异步加载资源
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="assetNameList"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        static IEnumerator OnLoadAssets(string bundleName, string[] assetNameList, LuaFunction callback) {
            List<UnityEngine.Object> list = new List<UnityEngine.Object>();
            for (int i = 0; i < assetNameList.Length; i++) {
                UnityEngine.Object obj = null;
                // Unlike LoadAsset, this checks neither the "none" sentinel nor the type, so any
                // cached object is accepted.
                assets.TryGetValue(bundleName + assetNameList[i], out obj);
                if (obj != null)
                {
                    list.Add(obj);
                }
                else
                {
                    AssetBundle bundle = LoadAssetBundle(bundleName);
                    if (bundle != null)
                    {
                        AssetBundleRequest ret = bundle.LoadAssetAsync<UnityEngine.Object>(GetAssetName(bundle,assetNameList[i]));
                        yield return ret;
                        // The result is cached even when null, and a null entry counts as a miss,
                        // so that asset is requested again next time.
                        assets[bundleName + assetNameList[i]] = ret.asset;
                        list.Add(ret.asset);
                    }
                    else {
                        list.Add(null);
                    }
                }
            }
            if (callback != null)
            {
                callback.Call(new object[] { list.ToArray()});
            }
        }
    }
}
