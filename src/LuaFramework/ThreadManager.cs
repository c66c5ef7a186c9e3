using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// 多线程管理
    /// 属于实时模式，开启后要要等线程运行 结束后才能关闭
    /// </summary>
    public class ThreadManager
    {
        public static ThreadManager inst = new ThreadManager();
        private ThreadManager()
        {

        }

        IEnumerator _Do(ThreadCallFunc doFunc, ThreadCallFunc onComplete)
        {
            bool isComplete = false;
            // The worker only sets the flag, and the coroutine checks it each frame, so onComplete
            // runs on the main thread. If doFunc throws, the exception is logged and the flag is
            // still set, so onComplete runs.
            Thread td = new Thread(() => { try { doFunc(); } catch (System.Exception e) { Util.LogException(e); } isComplete = true; });
            td.Start();

            while (!isComplete)
                yield return new WaitForEndOfFrame();

            if (onComplete != null)
                onComplete();
        }

        /// <summary>
        /// 开启新线程做事，完成后执行onComplete函数
        /// 注意：doFunc中运行Unity相关函数 会报错
        /// </summary>
        public static Coroutine Do(ThreadCallFunc doFunc, ThreadCallFunc onComplete = null)
        {
            // Main.inst must exist because the coroutine runs on it.
            return Main.inst.StartCoroutine(inst._Do(doFunc, onComplete));
        }

        IEnumerator _DownloadFile(string url, string path, MessageFunc onComplete = null, MessageFunc onProgress = null)
        {
            var tdf = new ThreadDownloadFile(url, path, onComplete, onProgress);

            while (!tdf.isComplete)
            {
                // Adding 0.2 per 0.2-second wait makes timeCnt roughly the seconds since this
                // download's last event; above 5.2 means about 26 quiet polls.
                tdf.timeCnt += 0.2f;
                Util.LogError("------- Cnt:" + tdf.timeCnt);
                if (tdf.timeCnt > 5.2f)
                {
                    tdf.isComplete = true;
                    tdf.error = "time out";
                    MessageCenter.Call(onComplete, tdf);
                    tdf.client.CancelAsync();
                    tdf.client.Dispose();
                    MessageCenter.Call(onProgress, "neterror");
                }
                yield return new WaitForSeconds(0.2f);
            }
            tdf.timeCnt = 0;
        }

        public static IEnumerator DownloadFile(string url, string path, MessageFunc onComplete = null, MessageFunc onProgress = null)
        {
            // Callers can yield on this and resume once the download finishes or times out.
            yield return inst._DownloadFile(url, path, onComplete, onProgress);
        }

    }
}
