using System;
using System.Net;
using System.IO;
using System.Threading;
using LuaFramework;

/// <summary>
/// 线程下载类
/// </summary>
public class ThreadDownloadFile
{
    public bool isComplete = false;
    // 下载进度，%
    public int progress = 0;
    public long fileSize = -1;
    // 已下载的字节数
    public long bytesReceived = 0;
    // 有错误时，错误内容
    public string error = null;
    // Seconds since this download's last event, counted by ThreadManager's polling loop.
    public float timeCnt = 0;
    public string url;
    public string path;

    protected MessageFunc callback;//int, long
    public WebClientEx client;
    private const string ext = ".data";

    /// <summary>
    /// WebClientEx
    /// </summary>
    public class WebClientEx : WebClient
    {
        public WebClientEx() : base() { }
        public int Timeout { get; set; }
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest wr = base.GetWebRequest(address);
            wr.Timeout = Timeout;
            return wr;
        }
    }

    public ThreadDownloadFile(string url, string path, MessageFunc onComplete = null, MessageFunc onProgress = null)
    {

        this.url = url;
        this.path = path;
        try
        {
            Util.CreateDirectory(path);
            client = new ThreadDownloadFile.WebClientEx();
            client.Timeout = 5000;
            // This is a static setting, so it applies to every HTTPS request in the process and
            // accepts only certificates with no policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => { return d == System.Net.Security.SslPolicyErrors.None; };
            client.DownloadProgressChanged += (sender, e) =>
            {
                // Resetting this download's counter tells the polling loop in ThreadManager that the
                // transfer is alive; otherwise it times out after about 5.2 seconds.
                timeCnt = 0;
                fileSize = e.TotalBytesToReceive;
                bytesReceived = e.BytesReceived;
                // progress and onProgress update only when the whole percent changes, so there are
                // at most about 101 calls per file; with no content length the percent stays 0.
                if (e.ProgressPercentage != progress)
                {
                    progress = e.ProgressPercentage;
                    // 防止下载进度连接回调时，主函数退出（已经下到尾部），子函数使用onProgress变量为NULL导致崩溃
                    if (onProgress != null)
                        MessageCenter.Call(onProgress, progress, bytesReceived);
                }
            };
            client.DownloadFileCompleted += (sender, e) =>
            {
                timeCnt = 0;
                if (e.Error != null)
                {
                    error = e.Error.Message;
                }
                else if (e.Cancelled)
                {
                    error = "Cancelled";
                }
                else if (fileSize >= 0 && bytesReceived != fileSize)
                {
                    // Any gap between the last reported byte count and the total size, when the
                    // server gave one, counts as failure and blocks the rename.
                    error = "bytesReceived != fileSize";
                }
                
                if (error == null)
                {
                
  					//重命名文件
                    if (!Util.RenameFile(path + ext, path) || !Util.HasFile(path))
                    {
                        error = "RenameFile error";
                    }
                }
                // 防止下载进度连接回调时，主函数退出（已经下到尾部），子函数使用onComplete变量为NULL导致崩溃
                if (onComplete != null)
                    MessageCenter.Call(onComplete, this);
                Util.LogError("-------444-------DownloadFileCompleted-----error:" + error);
                // This is set after onComplete returns, so the polling loop keeps waiting while
                // that callback runs.
                isComplete = true;
                if (error != null)
                {
                    client.CancelAsync();
                    MessageCenter.Call(onProgress, "neterror");
                }
                client.Dispose();
            };
            // Bytes go to path plus ".data" and are renamed to path only on success, so a partial
            // file never sits at path.
            client.DownloadFileAsync(new Uri(url), path + ext);
        }

        catch (Exception e)
        {
            // Setup failures surface only through error and isComplete; no callback fires.
            error = e.Message;
            isComplete = true;
        }
    }
}
