// Replacement for the BestHTTP client (used by WWWRequest): enums and delegates.
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest request, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest request, long downloaded, long length);
    public delegate void OnUploadProgressDelegate(HTTPRequest request, long uploaded, long length);
}
