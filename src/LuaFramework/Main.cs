/*
 * Persistent root component that scales itself against a 1136x640 design, starts Client and
 * GameManager, and forwards pause, resume, back-key and payment events through Util.CallMethod
 * under "Main". It also offers a reusable message box and a queue of actions: DelayRun and
 * PendingAction only append to static lists under a lock, and Update drains them each frame,
 * starting delayed ones as coroutines and running plain ones in order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using LuaInterface;

namespace LuaFramework {
    public class Main : MonoBehaviour {
        int tick = Environment.TickCount;

        Transform msgBox;
        Text mbTip;
        Button mbOk;
        Button mbNo;

        public Transform UIRoot { get; set; }
        public Camera UICamera { get; set; }
        public RectTransform rootCanvasRect { get; set; }

        /// <summary>
        /// Expects children named "Message", "ok" and "no" carrying Text and Button components; a
        /// null argument leaves the box unset, so ShowMsgBox falls back to calling ok directly.
        /// </summary>
        public void InitMsgBox(Transform msgBox)
        {
            if (msgBox != null)
            {
                this.msgBox = msgBox;

                mbTip = msgBox.FindChild("Message").GetComponent<Text>();
                mbOk = msgBox.FindChild("ok").GetComponent<Button>();
                mbNo = msgBox.FindChild("no").GetComponent<Button>();
            }
        }

        IEnumerator WaitSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }

        public struct CoroutineCommand
        {
            public IEnumerator enumerator;
            public Action onComplete;
        }
        /// <summary>
        /// Guards both pending lists: DelayRun and PendingAction add under it and Update drains
        /// under it.
        /// </summary>
        static object syncRoot = new object();

        protected static readonly List<CoroutineCommand> pendingCoroutineInfos = new List<CoroutineCommand>();
        protected static readonly List<Action> pendingActions = new List<Action>();

        public void DelayRun(float time, Action action)
        {
            CoroutineCommand info = new CoroutineCommand();
            // The wait only starts counting once Update starts the coroutine, so the delay runs
            // from the next Update, not from this call.
            info.enumerator = WaitSeconds(time);
            info.onComplete = action;
            
            lock (syncRoot)
            {
                pendingCoroutineInfos.Add(info);
            }
        }

        public void PendingAction(Action action)
        {
            lock (syncRoot)
            {
                pendingActions.Add(action);
            }
        }

        /// <summary>
        /// Yielding the inner enumerator makes Unity finish the wait before onComplete runs, on the
        /// main thread like any coroutine.
        /// </summary>
        IEnumerator RunCoroutineInfo(CoroutineCommand info)
        {
            yield return info.enumerator;
            if (info.onComplete != null)
            {
                info.onComplete();
            }
        }

        public void ShowMsgBox(string tip, UnityAction ok, UnityAction no)
        {
            if (msgBox != null)
            {
                msgBox.gameObject.SetActive(true);
                mbTip.text = tip;
                // Clearing listeners first stops handlers from earlier ShowMsgBox calls stacking
                // up on the same buttons.
                mbOk.onClick.RemoveAllListeners();
                mbOk.onClick.AddListener(delegate()
                {
                    msgBox.gameObject.SetActive(false);
                    if (null != ok)
                    {
                        ok();
                    }
                });

                mbNo.onClick.RemoveAllListeners();
                mbNo.onClick.AddListener(delegate()
                {
                    msgBox.gameObject.SetActive(false);
                    if (null != no)
                    {
                        no();
                    }
                });
            }
            else if (null != ok)
            {
                // Without a box, ok runs at once and no is never called.
                ok();
            }
        }

        public bool isShowMsgBox
        {
            get
            {
                return msgBox != null && msgBox.gameObject.activeSelf;
            }
        }

        public static Vector3 iScale = Vector3.one;
        public static Main inst;
        
        public static T AddComponent<T>() where T : Component
        {
            return inst.gameObject.AddComponent<T>();
        }

        void OnPayResponse(string data)
        { 
            Util.CallMethod("Main", "OnPayResponse", data);
        }


        static Application.LogCallback ol;
        void Awake()
        {
            inst = this;
            ScaleToScreen();
            DontDestroyOnLoad(this.gameObject);
            if (Util.hasLog)
            {
                // WriteAllText starts a fresh log each launch with a tick-derived number and the
                // current time; the handler below appends only each later message's text, without
                // stack trace or type.
                File.WriteAllText(Util.logPath, Environment.TickCount/10%10000+"|"+DateTime.Now+"\r\n");
                Application.logMessageReceived += delegate (string condition, string stackTrace, LogType type)
                {
                    File.AppendAllText(Util.logPath, condition+"\r\n", System.Text.Encoding.UTF8);
                };
            }
        }

        void ScaleToScreen()
        {
            float designW = 1136;
            float designH = 640;

            float scrW = Screen.width;
            float scrH = Screen.height;

            float iv = designW / designH;
            float v = scrW / scrH;

            // Example: on 1920x1080, v is about 1.7778 against iv 1.775, so x scales to about
            // 1.0016; on 1024x768, v is about 1.3333, so y scales to about 1.3313; equal ratios
            // leave the scale untouched.
            if(v>iv)
            {
                this.transform.localScale = new Vector3(v / iv, 1, 1);
            }
            else if(v<iv)
            {
                this.transform.localScale = new Vector3(1, iv / v, 1);
            }

            // Set to v / iv whichever branch ran, including when the y axis was the one scaled.
            iScale = new Vector3(v / iv, 1, 1);
        }


        void Start() {
            // If the environment check fails, neither Client nor GameManager is started.
            if (!Util.CheckEnvironment())
                return;
            Client.Init();
            GameManager.Start();
        }

        void OnApplicationPause(bool bPause)
        {
            if (bPause)
            {
                Util.Log("游戏暂停 一切停止");
                Util.CallMethod("Main", "OnPause");
            }
            else
            {
                Util.Log("游戏开始  万物生机");
                Util.CallMethod("Main", "OnResume");
            }
        }

        void Update() {
            tick = Environment.TickCount;

            MessageCenter.DealMessage();

            // The back key is forwarded only after LuaManager reports it has started.
            if (Input.GetKeyUp(KeyCode.Escape) && LuaManager.isStartOk)
            {
                Util.CallMethod("Main", "OnMenuBack");
            }

            if (pendingActions.Count == 0 && pendingCoroutineInfos.Count == 0)
            {
                return;
            }

            lock (syncRoot)
            {
                // Each queued delay becomes its own coroutine now, and the list is then cleared so
                // none starts twice.
                for (int i = 0; i < pendingCoroutineInfos.Count; i++)
                {
                    StartCoroutine(RunCoroutineInfo(pendingCoroutineInfos[i]));
                }
                pendingCoroutineInfos.Clear();

                // Count is re-read on each pass, so an action queued from inside a running action
                // still runs in this same pass; a DelayRun from one starts next frame. Each action
                // leaves the queue before it runs, so one that throws does not run the others twice.
                while (pendingActions.Count > 0)
                {
                    Action action = pendingActions[0];
                    pendingActions.RemoveAt(0);
                    if (action != null)
                    {
                        action();
                    }
                }
            }
        }
    }
}
