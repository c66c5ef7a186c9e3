// Stand-in for the GCloud voice SDK: the engine's abstract face, its enums and completion delegates.
namespace gcloud_voice
{
    public enum GCloudVoiceMode
    {
        RealTime = 0,
        Messages = 1,
        Translation = 2,
        RSTT = 3,
        HighQuality = 4
    }

    public enum GCloudVoiceRole
    {
        Anchor = 1,
        Audience = 2
    }

    public abstract class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_JOINROOM_TIMEOUT,
            GV_ON_JOINROOM_SVR_ERR,
            GV_ON_JOINROOM_UNKNOWN,
            GV_ON_NET_ERR,
            GV_ON_QUITROOM_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_SUCC,
            GV_ON_MESSAGE_KEY_APPLIED_TIMEOUT,
            GV_ON_MESSAGE_KEY_APPLIED_SVR_ERR,
            GV_ON_MESSAGE_KEY_APPLIED_UNKNOWN,
            GV_ON_UPLOAD_RECORD_DONE,
            GV_ON_UPLOAD_RECORD_ERROR,
            GV_ON_DOWNLOAD_RECORD_DONE,
            GV_ON_DOWNLOAD_RECORD_ERROR,
            GV_ON_STT_SUCC,
            GV_ON_STT_TIMEOUT,
            GV_ON_STT_APIERR,
            GV_ON_RSTT_SUCC,
            GV_ON_RSTT_TIMEOUT,
            GV_ON_RSTT_APIERR,
            GV_ON_PLAYFILE_DONE,
            GV_ON_ROOM_OFFLINE,
            GV_ON_UNKNOWN
        }

        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void MemberVoiceHandler(int[] members, int count);
        public delegate void ApplyMessageKeyCompleteHandler(GCloudVoiceCompleteCode code);
        public delegate void UploadReccordFileCompleteHandler(GCloudVoiceCompleteCode code, string filePath, string fileID);
        public delegate void DownloadRecordFileCompleteHandler(GCloudVoiceCompleteCode code, string filePath, string fileID);
        public delegate void PlayRecordFilCompleteHandler(GCloudVoiceCompleteCode code, string filePath);
        public delegate void SpeechToTextHandler(GCloudVoiceCompleteCode code, string fileID, string result);
        public delegate void StreamSpeechToTextHandler(GCloudVoiceCompleteCode code, int error, string result);
        public delegate void StatusUpdateHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);

        public event JoinRoomCompleteHandler OnJoinRoomComplete;
        public event QuitRoomCompleteHandler OnQuitRoomComplete;
        public event MemberVoiceHandler OnMemberVoice;
        public event ApplyMessageKeyCompleteHandler OnApplyMessageKeyComplete;
        public event UploadReccordFileCompleteHandler OnUploadReccordFileComplete;
        public event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;
        public event SpeechToTextHandler OnSpeechToText;
        public event StreamSpeechToTextHandler OnStreamSpeechToText;
        public event StatusUpdateHandler OnStatusUpdate;

        public abstract int SetAppInfo(string appID, string appKey, string openID);
        public abstract int Init();
        public abstract int SetMode(GCloudVoiceMode mode);
        public abstract int JoinTeamRoom(string roomName, int msTimeout);
        public abstract int JoinNationalRoom(string roomName, GCloudVoiceRole role, int msTimeout);
        public abstract int QuitRoom(string roomName, int msTimeout);
        public abstract int OpenMic();
        public abstract int CloseMic();
        public abstract int OpenSpeaker();
        public abstract int CloseSpeaker();
        public abstract int ApplyMessageKey(int msTimeout);
        public abstract int SetMaxMessageLength(int msTime);
        public abstract int StartRecording(string filePath);
        public abstract int StopRecording();
        public abstract int UploadRecordedFile(string filePath, int msTimeout);
        public abstract int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout);
        public abstract int PlayRecordedFile(string downloadFilePath);
        public abstract int StopPlayFile();
        public abstract int GetFileParam(string filePath, int[] bytes, float[] seconds);
        public abstract int Poll();
        public abstract int Pause();
        public abstract int Resume();

        // The events are raised by the engine from Poll.
        protected void RaiseJoinRoom(GCloudVoiceCompleteCode code, string room, int member)
        {
            if (OnJoinRoomComplete != null) OnJoinRoomComplete(code, room, member);
        }

        protected void RaiseQuitRoom(GCloudVoiceCompleteCode code, string room, int member)
        {
            if (OnQuitRoomComplete != null) OnQuitRoomComplete(code, room, member);
        }

        protected void RaiseApplyMessageKey(GCloudVoiceCompleteCode code)
        {
            if (OnApplyMessageKeyComplete != null) OnApplyMessageKeyComplete(code);
        }

        protected void RaiseUpload(GCloudVoiceCompleteCode code, string path, string fileID)
        {
            if (OnUploadReccordFileComplete != null) OnUploadReccordFileComplete(code, path, fileID);
        }

        protected void RaiseDownload(GCloudVoiceCompleteCode code, string path, string fileID)
        {
            if (OnDownloadRecordFileComplete != null) OnDownloadRecordFileComplete(code, path, fileID);
        }

        protected void RaisePlay(GCloudVoiceCompleteCode code, string path)
        {
            if (OnPlayRecordFilComplete != null) OnPlayRecordFilComplete(code, path);
        }

        /// <summary>Drops every subscriber (on FrameDriver.Reset: a fresh process for the next test).</summary>
        protected void ClearHandlers()
        {
            OnJoinRoomComplete = null;
            OnQuitRoomComplete = null;
            OnMemberVoice = null;
            OnApplyMessageKeyComplete = null;
            OnUploadReccordFileComplete = null;
            OnDownloadRecordFileComplete = null;
            OnPlayRecordFilComplete = null;
            OnSpeechToText = null;
            OnStreamSpeechToText = null;
            OnStatusUpdate = null;
        }
    }
}
