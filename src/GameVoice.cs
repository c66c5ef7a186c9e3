/*
 * Wraps one voice engine from GCloudVoice.GetEngine() in a scene-persistent Unity component with a
 * static Instance, so other code can drive it with plain int and string arguments. Init creates
 * the engine once, wires each engine event to a matching public delegate field, then sets app info
 * and initializes. Every other public method forwards to the engine and returns -1 while no engine
 * exists. Engine enum codes are cast to int before reaching the delegates, and the member list is
 * flattened into a bracketed string. Update polls the engine each frame, and OnApplicationPause
 * pauses or resumes it.
 */
using System.Text;
using gcloud_voice;
using UnityEngine;

public class GameVoice : MonoBehaviour
{
    /// <summary>
    /// Each delegate type mirrors one engine event, with the engine's completion code passed as an
    /// int instead of its enum.
    /// </summary>
    public delegate void JoinRoomCompleteHandler(int code, string roomName, int memberID);
    public delegate void QuitRoomCompleteHandler(int code, string roomName, int memberID);
    public delegate void MemberVoiceHandler(string members, int count);
    public delegate void ApplyMessageKeyCompleteHandler(int code);
    public delegate void UploadReccordFileCompleteHandler(int code, string filepath, string fileid);
    public delegate void DownloadRecordFileCompleteHandler(int code, string filepath, string fileid);
    public delegate void PlayRecordFilCompleteHandler(int code, string filepath);
    public delegate void SpeechToTextHandler(int code, string fileID, string result);
    public delegate void StreamSpeechToTextHandler(int code, int error, string result);
    public delegate void StatusUpdateHandler(int code, string roomName, int memberID);

    /// <summary>
    /// Null until Init runs; every wrapper checks it, so calls made before Init return -1 (or -1f
    /// for GetRecordedTime) instead of throwing.
    /// </summary>
    private IGCloudVoice m_voiceengine;

    /// <summary>
    /// Each engine handler reads its field at the moment the event fires, so these can be assigned
    /// before or after Init, and a null field simply drops that event.
    /// </summary>
    public JoinRoomCompleteHandler JoinRoomCallback;
    public QuitRoomCompleteHandler QuitRoomCallback;
    public MemberVoiceHandler MemberVoiceCallback;
    public ApplyMessageKeyCompleteHandler ApplyMessageKeyCallback;
    public UploadReccordFileCompleteHandler UploadReccordCallback;
    public DownloadRecordFileCompleteHandler DownloadRecordCallback;
    public PlayRecordFilCompleteHandler PlayRecordCallback;
    public SpeechToTextHandler SpeechToTextCallback;
    public StreamSpeechToTextHandler StreamSpeechToTextCallback;
    public StatusUpdateHandler StatusUpdateCallback;

    /// <summary>
    /// Set in Awake to the most recently awoken instance; null before any GameVoice has woken.
    /// </summary>
    public static GameVoice Instance { get; set; }

    void Awake()
    {
        Instance = this;
        // Keeps the component, and with it the per-frame polling, alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public int Init(string appId, string appKey, string openId)
    {
        // Only the first call builds the engine; later calls return -1 and leave the existing
        // engine and its handlers untouched.
        if (m_voiceengine == null)
        {
            m_voiceengine = GCloudVoice.GetEngine();
            Callbacks();
            m_voiceengine.SetAppInfo(appId, appKey, openId);
            // The engine's own Init result is returned unchanged.
            return m_voiceengine.Init();
        }
        return -1;
    }

    /// <summary>
    /// Called only from the first branch of Init, so each engine event gets exactly one forwarding
    /// handler; calling it again would make every callback fire twice per event.
    /// </summary>
    void Callbacks()
    {
        m_voiceengine.OnJoinRoomComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
        {
            if (JoinRoomCallback != null)
            {
                JoinRoomCallback((int)code, roomName, memberID);
            }
        };

        m_voiceengine.OnQuitRoomComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
        {
            if (QuitRoomCallback != null)
            {
                QuitRoomCallback((int)code, roomName, memberID);
            }
        };

        m_voiceengine.OnMemberVoice += delegate (int[] members, int count)
        {
            if (MemberVoiceCallback != null)
            {
                // Example: members {3, 7} gives "[3,7]", a single member 5 gives "[5]", and a null
                // array gives "[]"; count is passed on as the engine gave it, not recomputed from
                // the array.
                StringBuilder builder = new StringBuilder("[");
                if (members != null)
                {
                    for (int i = 0; i < members.Length; i++)
                    {
                        builder.Append(members[i]);
                        // Comma only between elements, so there is no trailing comma.
                        if (i + 1 < members.Length)
                        {
                            builder.Append(",");
                        }
                    }
                }
                builder.Append("]");
                MemberVoiceCallback(builder.ToString(), count);
            }
        };

        m_voiceengine.OnApplyMessageKeyComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code)
        {
            if (ApplyMessageKeyCallback != null)
            {
                ApplyMessageKeyCallback((int)code);
            }
        };

        m_voiceengine.OnUploadReccordFileComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
        {
            if (UploadReccordCallback != null)
            {
                UploadReccordCallback((int)code, filepath, fileid);
            }
        };

        m_voiceengine.OnDownloadRecordFileComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string filepath, string fileid)
        {
            if (DownloadRecordCallback != null)
            {
                DownloadRecordCallback((int)code, filepath, fileid);
            }
        };

        m_voiceengine.OnPlayRecordFilComplete += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string filepath)
        {
            if (PlayRecordCallback != null)
            {
                PlayRecordCallback((int)code, filepath);
            }
        };

        m_voiceengine.OnSpeechToText += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string fileID, string result)
        {
            if (SpeechToTextCallback != null)
            {
                SpeechToTextCallback((int)code, fileID, result);
            }
        };

        m_voiceengine.OnStreamSpeechToText += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, int error, string result)
        {
            if (StreamSpeechToTextCallback != null)
            {
                StreamSpeechToTextCallback((int)code, error, result);
            }
        };

        m_voiceengine.OnStatusUpdate += delegate (IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
        {
            if (StatusUpdateCallback != null)
            {
                StatusUpdateCallback((int)code, roomName, memberID);
            }
        };
    }

    /// <summary>
    /// The int is cast straight to GCloudVoiceMode with no range check, so callers must pass a
    /// value that enum defines.
    /// </summary>
    public int SetMode(int mode)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.SetMode((GCloudVoiceMode)mode);
        }
        return -1;
    }

    /// <summary>
    /// Like every wrapper below, returns the engine's own result code, or -1 when Init has not yet
    /// created the engine.
    /// </summary>
    public int JoinTeamRoom(string roomName, int msTimeout)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.JoinTeamRoom(roomName, msTimeout);
        }
        return -1;
    }

    public int JoinNationalRoom(string roomName, int role, int msTimeout)
    {
        if (m_voiceengine != null)
        {
            // Same unchecked cast, here for role to GCloudVoiceRole.
            return m_voiceengine.JoinNationalRoom(roomName, (GCloudVoiceRole)role, msTimeout);
        }
        return -1;
    }

    public int QuitRoom(string roomName, int msTimeout)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.QuitRoom(roomName, msTimeout);
        }
        return -1;
    }

    public int OpenMic()
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.OpenMic();
        }
        return -1;
    }

    public int CloseMic()
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.CloseMic();
        }
        return -1;
    }

    public int OpenSpeaker()
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.OpenSpeaker();
        }
        return -1;
    }

    public int CloseSpeaker()
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.CloseSpeaker();
        }
        return -1;
    }

    public int ApplyMessageKey(int msTimeout)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.ApplyMessageKey(msTimeout);
        }
        return -1;
    }

    public int SetMaxMessageLength(int msTime)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.SetMaxMessageLength(msTime);
        }
        return -1;
    }

    public int StartRecording(string filePath)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.StartRecording(filePath);
        }
        return -1;
    }

    public int StopRecording()
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.StopRecording();
        }
        return -1;
    }

    public int UploadRecordedFile(string filePath, int msTimeout)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.UploadRecordedFile(filePath, msTimeout);
        }
        return -1;
    }

    public int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.DownloadRecordedFile(fileID, downloadFilePath, msTimeout);
        }
        return -1;
    }

    public int PlayRecordedFile(string downloadFilePath)
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.PlayRecordedFile(downloadFilePath);
        }
        return -1;
    }

    public int StopPlayFile()
    {
        if (m_voiceengine != null)
        {
            return m_voiceengine.StopPlayFile();
        }
        return -1;
    }

    public float GetRecordedTime(string filePath)
    {
        if (m_voiceengine != null)
        {
            // GetFileParam writes its results into these one-element arrays; only the duration in
            // seconds is used and the byte count is discarded.
            int[] bytes = new int[1];
            float[] seconds = new float[1];
            // Any nonzero result, like a missing engine, yields -1f, which keeps failure distinct
            // from a zero-second recording.
            if (m_voiceengine.GetFileParam(filePath, bytes, seconds) == 0)
            {
                return seconds[0];
            }
        }
        return -1f;
    }

    void Update()
    {
        if (m_voiceengine != null)
        {
            // Polls the engine once per frame after Init; before Init this does nothing.
            m_voiceengine.Poll();
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Pause and resume before Init are ignored because there is no engine yet.
        if (m_voiceengine == null)
        {
            return;
        }
        if (pause)
        {
            m_voiceengine.Pause();
        }
        else
        {
            m_voiceengine.Resume();
        }
    }
}
