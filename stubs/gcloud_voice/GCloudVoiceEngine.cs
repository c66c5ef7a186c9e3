// Stand-in for the GCloud voice SDK: a plain service and device; each call succeeds (0) and queues its completion, which Poll delivers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace gcloud_voice
{
    public class GCloudVoiceEngine : IGCloudVoice
    {
        private const int Succ = 0;
        private const int ParamInvalid = 0x1007;
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("GCV1");

        private readonly Queue<Action> completions = new Queue<Action>();
        private readonly Dictionary<string, byte[]> uploaded = new Dictionary<string, byte[]>();
        private int nextFileID;
        private string recordingPath;
        private float recordingStart;

        public GCloudVoiceEngine()
        {
            FrameDriver.Resetting += delegate
            {
                completions.Clear();
                uploaded.Clear();
                recordingPath = null;
                ClearHandlers();
            };
        }

        /// <summary>
        /// Each of these only returns success here, with no device touched; in the SDK they set up
        /// the engine and open or close the real microphone and speaker.
        /// </summary>
        public override int SetAppInfo(string appID, string appKey, string openID) { return Succ; }
        public override int Init() { return Succ; }
        public override int SetMode(GCloudVoiceMode mode) { return Succ; }
        public override int OpenMic() { return Succ; }
        public override int CloseMic() { return Succ; }
        public override int OpenSpeaker() { return Succ; }
        public override int CloseSpeaker() { return Succ; }
        public override int SetMaxMessageLength(int msTime) { return Succ; }
        public override int StopPlayFile() { return Succ; }
        public override int Pause() { return Succ; }
        public override int Resume() { return Succ; }

        /// <summary>
        /// Joining always succeeds at the next Poll here, with no network and the timeout unused;
        /// the SDK can also report failure or timeout.
        /// </summary>
        public override int JoinTeamRoom(string roomName, int msTimeout)
        {
            completions.Enqueue(() => RaiseJoinRoom(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, roomName, 0));
            return Succ;
        }

        public override int JoinNationalRoom(string roomName, GCloudVoiceRole role, int msTimeout)
        {
            return JoinTeamRoom(roomName, msTimeout);
        }

        public override int QuitRoom(string roomName, int msTimeout)
        {
            completions.Enqueue(() => RaiseQuitRoom(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, roomName, 0));
            return Succ;
        }

        public override int ApplyMessageKey(int msTimeout)
        {
            completions.Enqueue(() => RaiseApplyMessageKey(GCloudVoiceCompleteCode.GV_ON_MESSAGE_KEY_APPLIED_SUCC));
            return Succ;
        }

        /// <summary>The device records until StopRecording, which writes the file (a header with the length in seconds).</summary>
        public override int StartRecording(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return ParamInvalid;
            }
            recordingPath = filePath;
            recordingStart = Time.time;
            return Succ;
        }

        /// <summary>
        /// No sound is written here, only the header with the elapsed seconds; the SDK saves the
        /// recorded microphone audio.
        /// </summary>
        public override int StopRecording()
        {
            if (recordingPath == null)
            {
                return Succ;
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(recordingPath));
            Directory.CreateDirectory(dir);
            byte[] file = new byte[8];
            Array.Copy(Magic, file, 4);
            BitConverter.GetBytes(Math.Max(0f, Time.time - recordingStart)).CopyTo(file, 4);
            File.WriteAllBytes(recordingPath, file);
            recordingPath = null;
            return Succ;
        }

        /// <summary>
        /// Uploads stay in this object's memory under IDs made here; the SDK sends the file to its
        /// server and gets the file ID from there.
        /// </summary>
        public override int UploadRecordedFile(string filePath, int msTimeout)
        {
            byte[] data = File.Exists(filePath) ? File.ReadAllBytes(filePath) : null;
            completions.Enqueue(delegate
            {
                if (data == null)
                {
                    RaiseUpload(GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_ERROR, filePath, "");
                    return;
                }
                string fileID = "gcv-file-" + (++nextFileID);
                uploaded[fileID] = data;
                RaiseUpload(GCloudVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE, filePath, fileID);
            });
            return Succ;
        }

        public override int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout)
        {
            completions.Enqueue(delegate
            {
                byte[] data;
                if (fileID == null || !uploaded.TryGetValue(fileID, out data))
                {
                    RaiseDownload(GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_ERROR, downloadFilePath, fileID);
                    return;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(downloadFilePath)));
                File.WriteAllBytes(downloadFilePath, data);
                RaiseDownload(GCloudVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE, downloadFilePath, fileID);
            });
            return Succ;
        }

        /// <summary>Plays nothing; the completion arrives at the next Poll.</summary>
        public override int PlayRecordedFile(string downloadFilePath)
        {
            completions.Enqueue(() => RaisePlay(GCloudVoiceCompleteCode.GV_ON_PLAYFILE_DONE, downloadFilePath));
            return Succ;
        }

        /// <summary>File size in bytes and length in seconds of a recorded file; ParamInvalid when missing.</summary>
        public override int GetFileParam(string filePath, int[] bytes, float[] seconds)
        {
            // Only files with this stub's header give a length here; any other file gives zero
            // seconds, where the SDK measures the recorded audio.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return ParamInvalid;
            }
            byte[] data = File.ReadAllBytes(filePath);
            if (bytes != null && bytes.Length > 0)
            {
                bytes[0] = data.Length;
            }
            if (seconds != null && seconds.Length > 0)
            {
                bool ours = data.Length >= 8 && data[0] == Magic[0] && data[1] == Magic[1] && data[2] == Magic[2] && data[3] == Magic[3];
                seconds[0] = ours ? BitConverter.ToSingle(data, 4) : 0f;
            }
            return Succ;
        }

        public override int Poll()
        {
            int count = completions.Count;
            while (count-- > 0 && completions.Count > 0)
            {
                completions.Dequeue()();
            }
            return Succ;
        }
    }
}
