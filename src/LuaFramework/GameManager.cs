/*
 * Prepares game resources and starts the Lua side. The singleton's constructor sets screen and
 * frame-rate options and runs CheckBuildTime, which decides whether files already in Util.dataPath
 * can be reused. Start picks a platform id and begins a coroutine on Main.inst. That coroutine
 * copies the base asset list and each listed .u3d or .mp4 from Util.wwwPath to Util.dataPath,
 * registers the bundles with ResourceManager, and then does the same for the current module.
 * StartGame launches Lua once both bExtractFinish and bUpdateFinish are true. DownloadGameModule
 * compares a module's local and remote lists, downloads changed bundles after the user confirms,
 * and reports status strings to a Lua callback; shared fields such as filesContent, filesMap and
 * isConfirmOk carry results between the coroutines, so they must run one after another.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;



namespace LuaFramework {
    public class GameManager {
        /// <summary>
        /// Message-box texts. NoWifiConfirm adds exitTip to noWifiTip when cancelling quits the
        /// game, and cancelTip when cancelling only skips the update.
        /// </summary>
        private const string noWifiTip = "当前处于非wifi网络环境下，下载更新可能产生流量，是否确定继续？";
        private const string exitTip = "\n（取消则退出游戏）";
        private const string cancelTip = "\n（取消则放弃更新）";
        //information for update
        private const string errorTip = "下载更新失败！请检查网络设置，是否确认重试？\n（取消则退出游戏）";
        private const string installTip = "新版本已经下载完成，是否立即更新？";
        private const string newVersionApk = "有新版本程序，是否马上下载安装？";
        private const string apkFailRetry = "新版本程序下载失败，是否确认重试？\n（取消则退出游戏）";
        private const string versionServerConnError = "连接版本服务器失败，是否确认重试？\n（取消则退出游戏）";
        private const string updateServerConnError = "连接更新服务器失败，是否确认重试？";

        /// <summary>
        /// Passed to Lua's Main.SetBigVersionUpdateFlag when the VM starts; only this class can set
        /// it.
        /// </summary>
        public bool BigVersionUpdated {
            get;
            private set;
        }

        /// <summary>
        /// Set by ExtractResourceFinish. StartGame runs only when this and bUpdateFinish are both
        /// true. Since bUpdateFinish starts true, extraction alone gates the launch unless
        /// something clears that flag.
        /// </summary>
        bool bExtractFinish = false;
        /// <summary>
        /// ExtractFile writes a list file's text here when isFiles is true, and callers read it
        /// right after yielding to that call.
        /// </summary>
        string filesContent;
        private WWW filesWWW;
        private bool bUpdateFinish = true;
        private static string appAddr;
        private bool isConfirmOk = false;
        private bool isNoWifiConfirmOk = false;
        private Coroutine extraRoutine;
        private bool versionServerFailed;
        /// <summary>
        /// Once a valid reply has arrived, later error replies in CheckVersion no longer set
        /// versionServerFailed.
        /// </summary>
        private bool versionServerResponsed = false;
        private int versionSize;
        private AssetBundleCreateRequest abRequest;

        // for bigVersion reBuild
        private string BuildTimePath = Util.dataPath + "buildtime.txt";
        /// <summary>
        /// True means files already in the data path are ignored and re-extracted. CheckBuildTime
        /// clears it only when the marker matches.
        /// </summary>
        private bool bReBuild = true;

        /// <summary>
        /// The body runs through Main.inst.PendingAction, not inline. A reply is an error only when
        /// both versions are at most 0: (0,0,n) sets versionServerFailed unless an earlier reply
        /// succeeded, while (3,0,n) counts as success and stores 3 and 0.
        /// </summary>
        public void CheckVersion(int bagVersion, int assetVersion, int size) {
          Main.inst.PendingAction(() => {
            Debug.LogError(string.Format("版本服务器。。。。。返回BigVersion={0}\tAssetsVersion={1}",bagVersion,assetVersion));
            //error
            if(bagVersion <= 0 && assetVersion <= 0){
              if(!versionServerResponsed){
                versionServerFailed = true;
              }
              return;
            }

            //success
            versionServerResponsed = true;
            versionSize = size;
            serverBagVersion = bagVersion;
            serverAssetVersion = assetVersion;


          });
        }

        // update files info
        Dictionary<string, string> filesMap = new Dictionary<string, string>();
        /// <summary>
        /// Both stay -1 until CheckVersion succeeds. TrimNewIni writes serverAssetVersion into the
        /// AssetsVersion line.
        /// </summary>
        private int serverBagVersion = -1;
        private int serverAssetVersion = -1;

        /// <summary>
        /// The local module list is read from the data path and the remote one is downloaded. After
        /// a successful update, the remote text replaces the local file.
        /// </summary>
        string localModuleFilesContent;
        string remoteModuleFilesContent;
        Dictionary<string, string> localModuleFilesMap = new Dictionary<string, string>();
        Dictionary<string, string> remoteModuleFilesMap = new Dictionary<string, string>();

        //游戏加载时间计算
        private static int tickTime = 0;
        /// <summary>
        /// Default of 5000 ms, returned by BeginLoadTime until a measured value has been saved to
        /// loadTime.txt.
        /// </summary>
        private static int loadTime = 5000;
        private static string loadTimePath = Util.dataPath + "loadTime.txt";
        /// <summary>
        /// Returns the last stored load duration in milliseconds, or the default, and starts the
        /// timer. Convert.ToInt32 throws if the file does not hold a number.
        /// </summary>
        public static int BeginLoadTime() {
            if (Util.HasFile(loadTimePath)) {
                loadTime = Convert.ToInt32(Util.ReadFile(loadTimePath));
            }

            tickTime = Environment.TickCount;

            return loadTime;
        }

        /// <summary>
        /// Must follow BeginLoadTime. A TickCount of 10000 at begin and 13200 here stores 3200,
        /// which the next BeginLoadTime returns.
        /// </summary>
        public static void EndLoadTime() {
            loadTime = Environment.TickCount - tickTime;
            Util.WriteFile(loadTimePath, loadTime.ToString());
        }

        /// <summary>
        /// Runs once through the static inst initializer. A sleepTimeout of -1 keeps the screen
        /// awake. CheckBuildTime runs here so bReBuild is settled before Start begins extraction.
        /// </summary>
        private GameManager() {
            Screen.sleepTimeout = -1;
            Screen.fullScreen = true;
            Application.targetFrameRate = AppConst.GameFrameRate;

            //检测runtime版本是否更新
            CheckBuildTime();
        }
        /// <summary>
        /// GameManager is not a component, so its coroutines run on Main.inst and end if that
        /// component stops them.
        /// </summary>
        Coroutine StartCoroutine(IEnumerator routine) {
            return Main.inst.StartCoroutine(routine);
        }
        void StopCoroutine(Coroutine routine) {
            Main.inst.StopCoroutine(routine);
        }

        public static GameManager inst = new GameManager();

        static int myPlatformID = -1;

        /// <summary>
        /// iPhone and the default give 1, OSX editor gives 3, and Android and any other platform
        /// give 2. Extraction is then started on the singleton.
        /// </summary>
        public static void Start() {
            myPlatformID = 1;
            if (Application.platform == RuntimePlatform.Android) {
                myPlatformID = 2;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor) {
                myPlatformID = 3;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                myPlatformID = 1;
            }
            else {
                myPlatformID = 2;
            }
            inst.ExtractResource();
        }
        //写入runtime构建标志
        
        void WriteResourceBuildTime() {
            // Writes only when the marker is absent. CheckBuildTime deletes a mismatched marker,
            // so it is rewritten here after the next successful start.
            if (!File.Exists(BuildTimePath)) {
                File.WriteAllText(BuildTimePath, "2018-06-13 11:57:28");
            }
        }

        //检测runtime版本是否更新
        void CheckBuildTime() {
            // A matching marker clears bReBuild so extracted files are reused. A mismatched one is
            // deleted and rebuild stays on. With no marker, bReBuild keeps its current value,
            // which is true by default.
            if (bReBuild && File.Exists(BuildTimePath)) {
                string filesTxt = File.ReadAllText(BuildTimePath);
                bReBuild = filesTxt != "2018-06-13 11:57:28";
                if (bReBuild) {
                    File.Delete(BuildTimePath);
                }
            }

            // Creates the data path before any extraction writes into it.
            if (bReBuild) {
                Directory.CreateDirectory(Util.dataPath);
                Util.Log("ExtractFileTo " + Util.dataPath);
            }
        }

        /// <summary>
        /// Both finish handlers call this, so whichever finishes last starts Lua. The marker is
        /// written just before Lua starts.
        /// </summary>
        void StartGame() {
            if (bUpdateFinish && bExtractFinish) {
                WriteResourceBuildTime();
                LuaManager.inst.Start();
            }
        }

        /// <summary>
        /// Lets callers force re-extraction or reuse. It affects only later ExtractFile calls,
        /// because CheckBuildTime has already run in the constructor.
        /// </summary>
        public void SetBRebuild(bool rebuild) {
            bReBuild = rebuild;
        }

        /// <summary>
        /// Re-extracts the named files from the streaming path one by one, then calls the Lua
        /// callback.
        /// </summary>
        public void ReloadAssetBundles(string[] table, LuaFunction completeCallback) {
            StartCoroutine(doLoadAssetBundle(table, completeCallback));
        }

        IEnumerator doLoadAssetBundle(string[] table, LuaFunction comp) {
            var localPath = Util.wwwPath;
            var writePath = Util.dataPath;
            foreach (var item in table) {
                yield return ExtractFile(localPath, writePath, item);
            }
            // Shared download and list state is cleared only when a callback was given.
            if (comp != null) {
                comp.Call();
                StopLoadRoutine();
            }
        }

        private void StopLoadRoutine() {
            filesWWW = null;
            abRequest = null;
            filesMap = null;
            filesContent = null;
        }

        void ExtractResource() {
            Util.Log("--------ExtractResource Begin");
            extraRoutine = StartCoroutine(OnExtractResource());
        }

        /// <summary>
        /// Sets bExtractFinish on both outcomes but starts the game only on success. ExtractFile
        /// calls it with false for a bad bundle, and OnExtractResource calls it with true at the
        /// end, so it can run more than once.
        /// </summary>
        void ExtractResourceFinish(bool bOk) {
            Util.Log("-------ExtractResource Finish " + bOk);
            bExtractFinish = true;
            if (bOk) {
                if (filesWWW != null) {
                    Util.Log("do not wait update resource!");
                }
                StartGame();
            }
        }
        
        /// <summary>
        /// Runs two phases, the base list and then the module list. Each phase first extracts the
        /// list with isFiles set, so that filesContent is filled, and then extracts every key.
        /// Between the phases it waits until no message box is shown.
        /// </summary>
        IEnumerator OnExtractResource() {
            string localPath = Util.wwwPath;
            string writePath = Util.dataPath;

            yield return ExtractFile(localPath, writePath, "AssetsList.ini",true);

            if (filesContent != null) {
                Util.Log("----------------filesContent:" + filesContent);
                filesMap = LoadFilesMap(filesContent);

                foreach (var item in filesMap) {
                        yield return ExtractFile(localPath, writePath, item.Key);
                }
                while (Main.inst.isShowMsgBox) {
                    yield return new WaitForEndOfFrame();
                }
            }
            // Cleared so the module phase's null check reflects only the module list. If that list
            // is missing, filesContent stays null and the else branch finishes extraction
            // directly.
            filesContent = null;
            filesMap = null;
            
            string localModulePath = Util.wwwPath + AppInfo.moduleName + "/";
            string writeModulePath = Util.dataPath + AppInfo.moduleName + "/";
            string moduleCfgName = AppInfo.moduleName + "AssetsList.ini";
            yield return ExtractFile(localModulePath, writeModulePath, moduleCfgName, true);

            if (filesContent != null) {
                filesMap = LoadFilesMap(filesContent);

                foreach (var item in filesMap) {
                        yield return ExtractFile(localModulePath, writeModulePath, item.Key, false, true);
                }
                
                ExtractResourceFinish(true);
                yield return new WaitForEndOfFrame();
            }
            else {
                ExtractResourceFinish(true);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Parses lines of the form key=value. When the value has exactly one comma, only its first
        /// part is kept, so "a.u3d=ABC,1024" maps to "ABC". A line without exactly one '=' is
        /// skipped. Keys are not trimmed, and later duplicates overwrite earlier ones. A trailing
        /// '\r' from CRLF text ends up in the value and is removed by Trim.
        /// </summary>
        Dictionary<string, string> LoadFilesMap(string content) {
            Dictionary<string, string> files = new Dictionary<string, string>();

            string[] lines = content.Split('\n');
            for (int i = 0; i < lines.Length; i++) {
                string[] items = lines[i].Split('=');
                if (items.Length == 2) {
                    string[] trimmed = items[1].Trim().Split(',');
                    if (trimmed.Length == 2) {
                        files[items[0]] = trimmed[0].Trim();
                    }
                    else {
                        files[items[0]] = items[1].Trim();
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// 生成更新文件URL
        /// </summary>
        /// <param name="name">更新文件名称</param>
        /// <returns></returns>
        string MakeUrl(string name) {
            // Throws KeyNotFoundException if filesMap has no AssetsUrl. The yyyyMMddHHmmss query
            // value changes every second, so repeated requests get distinct URLs.
            string host = filesMap["AssetsUrl"];
            string v = DateTime.Now.ToString("yyyyMMddHHmmss");
            string url = host + name + "?v=" + v;
            return url;
        }

        /// <summary>
        /// Waits until no message box is open, then shows one and yields each frame until a button
        /// is pressed. isConfirmOk is reset to false first and becomes true only on OK; callers
        /// read it after yielding.
        /// </summary>
        IEnumerator NeedConfirm(string tip) {
            while (Main.inst.isShowMsgBox) {
                yield return new WaitForEndOfFrame();
            }

            bool bWait = true;
            isConfirmOk = false;
            Util.Log("show comfirm " + tip);
            Main.inst.ShowMsgBox(tip, delegate () {
                bWait = false;
                isConfirmOk = true;
                Util.Log("user comfirm ok!");
            }, delegate () {
                bWait = false;
                Util.Log("user comfirm cancel!");
            });
            while (bWait) {
                yield return new WaitForEndOfFrame();
            }
        }


        /// <summary>
        /// isConfirmOk is preset to true, so callers proceed on wifi or after an earlier
        /// acceptance. An acceptance is remembered in isNoWifiConfirmOk, while a refusal makes the
        /// next call ask again. With bForce, cancel quits the game.
        /// </summary>
        IEnumerator NoWifiConfirm(bool bForce = false) {
            isConfirmOk = true;
            if (!isNoWifiConfirmOk && !Util.IsWifi) {

                Util.Log("no wifi");
                if (bForce) {
                    yield return NeedConfirm(noWifiTip + exitTip);
                    if (!isConfirmOk) {
                        Application.Quit();
                        yield break;
                    }
                }
                else {
                    yield return NeedConfirm(noWifiTip + cancelTip);
                }
                isNoWifiConfirmOk = isConfirmOk;
            }
        }


        /// <summary>
        /// Builds the URL with MakeUrl, so filesMap must hold AssetsUrl, and saves to the data path
        /// with ext appended.
        /// </summary>
        IEnumerator DownloadFile(string name, string ext = "", MessageFunc onComplete = null, MessageFunc onProgress = null) {
            yield return ThreadManager.DownloadFile(MakeUrl(name), Util.dataPath + name + ext, onComplete, onProgress);
        }


        /// <summary>
        /// Acts only on list files, .u3d and .mp4; any other name just waits one frame. The source
        /// is chosen in order: the existing data-path file when not rebuilding, a direct file copy
        /// in the OSX editor, and otherwise a WWW read from the streaming path.
        /// </summary>
        IEnumerator ExtractFile(string localPath, string writePath, string name, bool isFiles = false, bool isGameModule = false) {

            //是否需要解压
            if (isFiles || name.EndsWith(".u3d") || name.EndsWith(".mp4")) {

                AssetBundle bundle = null;
                string filePath = writePath + name;
                // Reuses the existing file. A list's text is read, and a bundle is loaded after
                // unloading any bundle of the same name. A null bundle means the file is deleted
                // and extracted again from the source; isFiles is then set so the registration
                // block below is skipped, since the nested call does it.
                if (!bReBuild && Util.HasFile(filePath)) {
                    if (isFiles) {
                        filesContent = File.ReadAllText(filePath);
                    } 
                    else if (!name.EndsWith(".mp4")) {
                        ResourceManager.UnloadBundle(name);
                        AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(writePath + name);
                        yield return req;
                        bundle = req.assetBundle;
                        if (bundle == null) {
                            Util.RemoveFile(filePath);
                            yield return ExtractFile(localPath, writePath, name);
                            isFiles = true;
                        }
                    }
                }                
                else if (Application.platform == RuntimePlatform.OSXEditor) {
                    if (isFiles || name.EndsWith(".u3d") || name.EndsWith(".mp4")) {
                        // Strips the URL prefix so File.Copy gets a filesystem path. The copy
                        // overwrites any existing file.
                        localPath = localPath.Replace("file:///", string.Empty);
                        if (!Directory.Exists(writePath)) {
                            Directory.CreateDirectory(writePath);
                        }
                        File.Copy(localPath + name, writePath + name, true);
                        if (isFiles) {
                            filesContent = File.ReadAllText(writePath + name);
                        }
                        else if (name.EndsWith(".u3d")) {
                            AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(writePath + name);
                            yield return req;
                            if (req.assetBundle != null) {
                                yield return new WaitForEndOfFrame();
                                bundle = req.assetBundle;
                            }
                            else {
                                Util.Log("----------ExtractFile not find " + name);
                            }
                        }
                    }
                }
                else {
                    // A list is written only when the text is non-empty; otherwise filesContent
                    // stays as it was and the caller sees null.
                    WWW www = new WWW(localPath + name);
                    yield return www;
                    if (isFiles) {
                        if (!string.IsNullOrEmpty(www.text)) {
                            if (!Directory.Exists(writePath)) {
                                Directory.CreateDirectory(writePath);
                            }
                            filesContent = www.text;
                            File.WriteAllText(writePath + name, filesContent);
                        }
                        else {
                            Util.Log("---------------本地文件不存在 " + name);
                        }
                    }
                    else if (name.EndsWith(".mp4")) {
                        File.WriteAllBytes(writePath + name, www.bytes);
                    }
                    else if (www.assetBundle != null) {
                        File.WriteAllBytes(writePath + name, www.bytes);
                        yield return new WaitForEndOfFrame();
                        bundle = www.assetBundle;
                    }
                    else {
                        Util.Log("----------------ExtractFile not find " + name);
                    }
                }

                // A video is written as it is, not loaded as a bundle.
                if (!isFiles && !name.EndsWith(".mp4")) {
                    // Module bundles are registered with the MD5 of the written file, which
                    // ModuleExtractFile and UnLoadGameMoudle later compare through IsLoaded. Base
                    // bundles are registered without one.
                    if (bundle != null) {
                        if (isGameModule) {
                            string path = Util.dataPath + AppInfo.moduleName + "/" + name;
                            Util.Log("解压游戏模块---------------path: " + path);
                            string md5Str = Util.md5file(path).ToUpper();
                            ResourceManager.AddBundle(name, bundle, md5Str, true);
                        }
                        else {
                            ResourceManager.AddBundle(name, bundle, null, false);
                        }
                    }
                    else {
                        // Marks extraction finished without starting the game and asks the user to
                        // retry. OK extracts the same name again in a nested call; cancel quits.
                        Util.Log("ExtractFile no bundle " + name);
                        ExtractResourceFinish(false);
                        yield return NeedConfirm(errorTip);
                        if (isConfirmOk) {
                            yield return ExtractFile(localPath, writePath, name);
                        }
                        else {
                            Application.Quit();
                            yield break;
                        }
                    }
                }
            }
            // Every call ends by waiting one frame, including calls for names it ignores.
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Acts only the first time after bUpdateFinish has been cleared; later calls just log.
        /// </summary>
        void UpdateResourceFinish(bool bOk) {
            Util.Log("UpdateResource Finish " + bOk);
            if (!bUpdateFinish) {
                bUpdateFinish = true;
                StartGame();
            }
        }

        /// <summary>
        /// Downloads each name in order to name.temp. A failure is recorded in failDownloadFiles
        /// and the loop goes on. pro.current is the number of successes before the current file,
        /// and pro.error is read after each one.
        /// </summary>
        IEnumerator DownloadFiles(List<string> needDownloadFiles, List<string> failDownloadFiles, ABDownloadProgress pro, MessageFunc onComp, MessageFunc onPro) {
            int abDownloaded = 0;
            foreach (string name in needDownloadFiles) {
                pro.current = abDownloaded;
                yield return DownloadFile(name, ".temp", onComp, onPro);
                if (!string.IsNullOrEmpty(pro.error)) {
                    failDownloadFiles.Add(name);
                }
                else {
                    abDownloaded++;
                }
            }
        }

        /// <summary>
        /// Holds the callback of the latest DownloadGameModule call. Every status and progress
        /// report of the module download goes through it.
        /// </summary>
        static LuaFunction startCllback;
        /// <summary>
        /// Sets AppInfo.moduleName for all later extraction before starting. Status strings sent to
        /// the callback are "noRemoteCfg", "neterror", "cancelupdate", "start" and "noupdate",
        /// besides the progress values.
        /// </summary>
        public static void DownloadGameModule(string gameName, string resVersion, string downloadUrl, LuaFunction callback)
        {
            AppInfo.moduleName = gameName;
            Util.Log("--------------------gameName:" + gameName);
            Util.Log("--------------------resVersion:" + resVersion);
            Util.Log("--------------------downloadUrl:" + downloadUrl);
            startCllback = callback;
            Main.inst.StartCoroutine(inst.OnDownloadGameModule(gameName,resVersion,downloadUrl));
        }

        IEnumerator OnDownloadGameModule(string gameName, string resVersion, string downloadUrl)
        {
            string cfgName = gameName + "AssetsList.ini";
            string localCfgUrl = Util.dataPath + gameName + "/" + cfgName;
            if (Util.HasFile(localCfgUrl))
            {
                localModuleFilesContent = File.ReadAllText(localCfgUrl);
                localModuleFilesMap = LoadFilesMap(localModuleFilesContent);
                Util.Log("-----本地配置文件localModuleFilesContent:" + localModuleFilesContent);
            }
            else
            {
                Util.Log("---------------本地无配置文件，需要下载资源");
                localModuleFilesMap = new Dictionary<string, string>();
            }
            // For example, base "b/", game "g" and version "3" give "b/g/3/", and the list URL is
            // "b/g/3/gAssetsList.ini".
            string moduleDownloadUrl = downloadUrl + gameName + "/" + resVersion + "/";
            //下载模块配置文件
            string remoteCfgUrl = moduleDownloadUrl + cfgName;
            Util.Log("--------------------remoteCfgUrl:" + remoteCfgUrl);
            WWW remoteWWW = new WWW(remoteCfgUrl);
            yield return remoteWWW;
            // If the remote text is empty but a local list exists, the local map is used, so only
            // bundle files missing from disk get downloaded.
            if (!string.IsNullOrEmpty(remoteWWW.text))
            {
                remoteModuleFilesContent = remoteWWW.text;
                remoteModuleFilesMap = LoadFilesMap(remoteModuleFilesContent);
            }
            else if (localModuleFilesMap.Count > 0)
            {
                remoteModuleFilesMap = localModuleFilesMap;
            }
            else
            {
                Util.Log("---------null or empty------获取服务器配置文件出错，请检查网络！！！"+remoteWWW.error);
                startCllback.Call("noRemoteCfg");
                yield break;
            }

            // A remote list that parses to no entries falls back the same way.
            if (remoteModuleFilesMap.Count <= 0)
            {
                if (localModuleFilesMap.Count > 0)
                {
                    remoteModuleFilesMap = localModuleFilesMap;
                }
                else
                {
                    Util.Log("---------------获取服务器配置文件内容为空--------------");
                    startCllback.Call("noRemoteCfg");
                    yield break;
                }
            }
            List<string> needDownloadFiles = new List<string>();
            //在远端配置文件里面，的ab资源的新的cfg文件里面，对修改了的资源进行检查

            List<string> failDownloadFiles = new List<string>();
            // Without a local list, every remote .u3d is downloaded. Otherwise a bundle is
            // downloaded when its file is missing, its key is not in the local list, or its value
            // differs.
            if (!Util.HasFile(localCfgUrl))
            {
                foreach (var item in remoteModuleFilesMap)
                {
                    string name = item.Key;
                    if (name.EndsWith(".u3d"))
                    {
                        needDownloadFiles.Add(name);
                    }
                }
            }
            else
            {
                foreach (var item in remoteModuleFilesMap)
                {
                    string name = item.Key;
                    if (name.EndsWith(".u3d"))
                    {
                        if (!File.Exists(Util.dataPath + gameName + "/" + name) || !localModuleFilesMap.ContainsKey(name) || item.Value != localModuleFilesMap[name])
                        {
                            needDownloadFiles.Add(name);
                        }
                    }
                }
            }
            Debug.Log("--------need download files count is :"+ needDownloadFiles.Count);
            if (needDownloadFiles.Count > 0)
            {
                // Not forced, so cancel only skips. If either prompt is cancelled, the callback
                // gets "cancelupdate".
                yield return NoWifiConfirm();
                if (isConfirmOk)
                    yield return NeedConfirm("需要更新资源， 是否更新？");
                if (isConfirmOk)
                {
                    ABDownloadProgress pro = new ABDownloadProgress();
                    pro.totalCount = needDownloadFiles.Count;
                    yield return DownloadModuleFiles(moduleDownloadUrl, gameName, needDownloadFiles, failDownloadFiles,pro);
                    // Any failure stops here, before renaming. The .temp files stay, and the local
                    // list is not rewritten, so the next run compares against the old list.
                    if (failDownloadFiles.Count != 0)
                    {
                        Debug.LogError("---------有资源下载失败 :"+ failDownloadFiles.Count);
                        startCllback.Call("neterror");
                        yield break;
                    }
                    //ab资源模块下载完成


                    for (int i = 0; i < needDownloadFiles.Count; i++)
                    {
                        string name = needDownloadFiles[i];
                        string localfile = Util.dataPath + gameName + "/" + name;
                        // Final names are created only after every download has succeeded. Each
                        // bundle is then loaded, and a missing file stops the routine without a
                        // callback.
                        Util.RenameFile(localfile + ".temp", localfile);
                        if (!Util.HasFile(localfile))
                        {
                            Util.Log("----UpdateResource not find " + localfile);
                            yield break;
                        }
                        yield return ModuleExtractFile(gameName, name);
                    }

                    // The list is saved after the bundles are loaded, so the next comparison
                    // treats them as current.
                    File.WriteAllText(localCfgUrl, remoteModuleFilesContent);
                    Debug.Log("---------热更成功------- :");
                    startCllback.Call("start");
                }
                else
                {
                    startCllback.Call("cancelupdate");
                    yield break;
                }

            }
            else
            {
                Debug.Log("---------没有更新-----------");
                
                // With nothing to download, the bundles named in the local list are loaded; with
                // no local list, nothing is loaded.
                foreach (var item in localModuleFilesMap)
                {
                    Util.Log("--------noupdate--------item:"+ item);
                    yield return ModuleExtractFile(gameName, item.Key);
                }
                startCllback.Call("noupdate");
            }

            yield return null;
        }


        /// <summary>
        /// Reports 0, then "i/n" before each file. The count grows only on success, so with three
        /// files and a failed first one the reports are 0, "1/3", "1/3", "2/3".
        /// </summary>
        IEnumerator DownloadModuleFiles(string moduleDownloadUrl, string gameName, List<string> needDownloadFiles, List<string> failDownloadFiles , ABDownloadProgress pro)
        {
            startCllback.Call(0);
            int abDownloaded = 0;
            foreach (string name in needDownloadFiles)
            {
                startCllback.Call((abDownloaded + 1) + "/" + needDownloadFiles.Count);
                pro.current = abDownloaded;
                yield return DownloadModuleFile(moduleDownloadUrl, gameName, name, ".temp", new MessageFunc(pro.CompleteFunc), new MessageFunc(startCllback));
                if (!string.IsNullOrEmpty(pro.error))
                {
                    failDownloadFiles.Add(name);
                }
                else
                {
                    abDownloaded++;
                }
            }
        }
        /// <summary>
        /// Saves under dataPath/gameName/ with ext appended. The URL carries no timestamp query,
        /// unlike MakeUrl.
        /// </summary>
        IEnumerator DownloadModuleFile(string moduleDownloadUrl, string gameName, string name, string ext = "", MessageFunc onComplete = null, MessageFunc onProgress = null)
        {
            yield return ThreadManager.DownloadFile(moduleDownloadUrl + name, Util.dataPath + gameName + "/" + name + ext, onComplete, onProgress);
        }
        /// <summary>
        /// Unloads every bundle recorded by ModuleExtractFile, then empties the record.
        /// </summary>
        public void ClearModuleBund()
        {
            if (mdBdNameList.Count > 0)
            {
                for (int i = 0; i < mdBdNameList.Count; ++i)
                {
                    string mdBdName = mdBdNameList[i];
                    Util.Log("--SSSSSSSSSSSSSSSS--清除加载的资源----mdBdName-----------mdBdName:"+ mdBdName);
                    ResourceManager.UnloadBundle(mdBdName);
                }
                mdBdNameList.Clear();
            }

        }
        
        /// <summary>
        /// Names of module bundles that were loaded, in load order; a name loaded twice appears
        /// twice.
        /// </summary>
        List<string> mdBdNameList = new List<string>();
        /// <summary>
        /// Handles .u3d files only. It skips a bundle that ResourceManager already holds with the
        /// same MD5; otherwise it unloads the old one and loads the file. A missing file or a
        /// failed load registers nothing and reports no error.
        /// </summary>
        IEnumerator ModuleExtractFile(string gameName, string fileName)
        {
            if (fileName.EndsWith(".u3d"))
            {
                AssetBundle bundle = null;
                string md5Str = null;
                string filePath = Util.dataPath + gameName + "/" + fileName;

                if (Util.HasFile(filePath))
                {
                    md5Str = Util.md5file(filePath).ToUpper();
                    if (!ResourceManager.IsLoaded(fileName, md5Str))
                    {
                        ResourceManager.UnloadBundle(fileName);
                        AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(filePath);
                        yield return req;
                        bundle = req.assetBundle;
                    }
                }

                if (bundle != null)
                {
                    ResourceManager.AddBundle(fileName, bundle, md5Str, true);
                    mdBdNameList.Add(fileName);
                    Util.Log("ModuleExtractFile = " + fileName);
                }
            }
        }

        /// <summary>
        /// "hero_ab12.u3d" becomes "hero.u3d". With no underscore, IndexOf gives -1 and Substring
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        string TrimFromUnderscore(string input)
        {
            return input.Substring(0, input.IndexOf('_')) + ".u3d";
        }



        /// <summary>
        /// Rewrites a list as UTF-8 bytes. Entries with one comma get their key shortened,
        /// AssetsVersion gets serverAssetVersion, and other lines are trimmed. Disposing the writer
        /// flushes it, and MemoryStream.ToArray still works after the stream is closed.
        /// </summary>
        byte[] TrimNewIni(string input)
        {
            using (var ms = new MemoryStream())
            {
                using (var sw = new StreamWriter(ms))
                {
                    string[] lines = input.Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string[] items = lines[i].Split('=');
                        if (items.Length == 2)
                        {
                            string key = items[0].Trim();
                            string val = items[1].Trim();
                            string[] trimmed = val.Split(',');
                            if (trimmed.Length == 2)
                            {
                                sw.WriteLine(TrimFromUnderscore(key) + "=" + val);
                            }
                            else if (key == "AssetsVersion")
                            {
                                sw.WriteLine(key + "=" + serverAssetVersion);
                            }
                            else
                            {
                                sw.WriteLine(lines[i].Trim());
                            }
                        }
                        else
                        {
                            sw.WriteLine(lines[i].Trim());
                        }
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 销毁DLL
        /// </summary>
        private void OnDestroy() {
            LuaManager.inst.Close();
            Util.Log("~GameManager was destroyed");
        }

        /// <summary>
        /// 卸载某个模块已加载的资源包
        /// </summary>
        /// <param name="moduleName"></param>
        public static void UnLoadGameMoudle(string moduleName) {
            var moduleDir = Util.dataPath + moduleName;
            if (Directory.Exists(moduleDir)) {
                DirectoryInfo rootDir = new DirectoryInfo(moduleDir);
                FileInfo[] fileInfos = rootDir.GetFiles("*", SearchOption.AllDirectories);
                
                List<string> removeFilePath = new List<string>();
                for (int i = 0; i < fileInfos.Length; i++) {
                    FileInfo fInof = fileInfos[i];
                    if (fInof.Name.EndsWith(".u3d")) {
                        //先清理已经加载到内存的
                        string filePath = moduleDir + "/" + fInof.Name;
                        if (Util.HasFile(filePath)) {
                            string md5Str = Util.md5file(filePath).ToUpper();
                            if (ResourceManager.IsLoaded(fInof.Name, md5Str)) {
                                ResourceManager.UnloadBundle(fInof.Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the download error on completion and posts "RunProgress" with the percent text
        /// during download.
        /// </summary>
        internal class APKDownloadProgress {
            public string error {
                get;
                set;
            }

            public void CompleteFunc(params object[] args) {
                ThreadDownloadFile download = args[0] as ThreadDownloadFile;
                error = download.error;
            }

            public void ProgressFunc(params object[] args) {
                int percent = (int)args[0];
                MessageCenter.Post("RunProgress", new object[] { "程序包下载中... " + percent + "%" });
            }
        }

        /// <summary>
        /// Progress state shared with the download loops. CompleteFunc replaces error with the
        /// error of the ThreadDownloadFile passed first.
        /// </summary>
        internal class ABDownloadProgress {
            public int totalCount;
            public int current;
            public string error;

            public void CompleteFunc(params object[] args) {
                ThreadDownloadFile download = args[0] as ThreadDownloadFile;
                error = download.error;
            }

            public void MessageFunc(params object[] args) {
                int progress = (int)args[0];
            }
        }
    }
}
