/*
 * Static bridge from C# to Android Java code. Init looks up the current Unity player activity and
 * the telephony system service, and caches both in static fields. Most other methods forward a
 * call by name, with their arguments, to a Java method on that cached activity and return its
 * result. Init must therefore run first; until then the activity field is null and those calls
 * throw NullReferenceException. The push and voice methods instead call static methods on Java
 * classes and pass the activity as the first argument.
 */
using System;
using LuaFramework;
using UnityEngine;

public class Client
{
	/// <summary>
	/// Set only by Init and read by every forwarding method below, so it must be assigned before
	/// any of them run.
	/// </summary>
	static AndroidJavaObject m_JavaActivity;
	/// <summary>
	/// Stays null if getSystemService throws; GetDeviceIEMI catches the resulting exception.
	/// </summary>
	static AndroidJavaObject m_TelManager;
	public static void Init()
	{
		// Reads the static currentActivity field of the Unity player class to get the running
		// Android activity.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_JavaActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass contextClazz = new AndroidJavaClass("android.content.Context");
		// Reads the service name from the Context constant rather than writing the literal here.
		string Context_TELEPHONY_SERVICE = contextClazz.GetStatic<string>("TELEPHONY_SERVICE");

		try {

			m_TelManager = m_JavaActivity.Call<AndroidJavaObject>("getSystemService",Context_TELEPHONY_SERVICE);
		} catch (System.Exception) {

		}


	}

	public static string GetDeviceIEMI()
	{
		// Returns an empty string when the manager is null, when the Java call throws, or when it
		// returns null.
		string sIme = string.Empty;
		try {
			string sDeviceId = m_TelManager.Call<string>("getDeviceId");
			if (sDeviceId != null) {
				sIme = sDeviceId;
			}
		} catch (System.Exception) {
			
		}

		return sIme;
	}

	public static  string GetDeviceInfo()
	{
		// The result comes straight from the Java method of the same name; no parsing happens on
		// this side.
		return m_JavaActivity.Call<string>("GetDeviceInfo");
	}

	public static  string GetMACAddress()
	{
		return m_JavaActivity.Call<string>("GetMACAddress");
	}

	public static int CheckHasInstallAPK(string strPackageName)
	{
		return m_JavaActivity.Call<int>("CheckHasInstallAPK", strPackageName);
	}

    public static void LauchApp(string packageName, string className)
    {
        m_JavaActivity.Call("LauchApp", packageName, className);
    }

	public static void InstallAPK(string filename)
	{
		m_JavaActivity.Call("InstallAPK",filename);
	}

	public static void PhoneCall(string phoneNumber)
	{
        m_JavaActivity.Call ("PhoneCall",phoneNumber);
	}

	public static  void SetAliPayInfo(string sPartner, string sSeller, string sPrivate)
	{
		m_JavaActivity.Call ("SetAliPayInfo",sPartner,sSeller,sPrivate);
	}

	public static  void RequestAlixPay(string id,string subject,string body,float price,string notify_url)
	{	
		Util.Log ("RequestAlixPay~!!!!!");
		// Price is passed as a float, unchanged, to the Java method along with the other
		// arguments.
		m_JavaActivity.Call ("RequestAlixPay",id,subject,body,price,notify_url);
	}

	public static void RequestUnionPay(string orderid,string TN,string ItemName,float price)
	{
		Util.Log ("RequestUnionPay~!!!!!");
		m_JavaActivity.Call ("RequestUnionPay",orderid,TN,ItemName,price);
	}

	public static void RequestWeixinPay(string orderid,string name,float cost,string orderAmount,string mark,string notify_url,string sBusinessID,string sBusinessKey)
	{
		Util.Log ("RequestWeixinPay~!!!!!");
		m_JavaActivity.Call ("RequestWeixinPay",orderid,name,cost,orderAmount,mark,notify_url,sBusinessID,sBusinessKey);
	}

	public static string GetWeixinInvitedContent()
	{
		Util.Log ("---------c#----GetRoomId-----");
		return m_JavaActivity.Call<string> ("GetRoomId");
	}

	public static void ResetWeixinInvitedContent()
	{
		Util.Log ("---------c#----ClearRoomId-----");
		m_JavaActivity.Call ("ResetRoomId");
	}

	public static string getGlobalConfig()
	{
			try { 
				// Expects newline-separated key=value lines; a null result or a matching line
				// without '=' throws, and the catch below turns that into an empty string.
				string ret = m_JavaActivity.Call<string>("getGlobalConfig");

				Util.Log ("---------c#----getGlobalConfig   -----"+ret);

				string[] items = ret.Split(new string[] { "\n" }, StringSplitOptions.None);
				for (int key = 0; key < items.Length; key++)
				{
					string[] kvInfo = items[key].Split('=');
					// The first line whose key contains the substring wins. For
					// "A=1\nX_U8_APPKEY=abc" it returns "abc". For "U8_APPKEY=a=b" it returns only
					// "a", because only the second part of the split is returned.
					if(kvInfo[0] == "U8_APPKEY" || kvInfo[0].IndexOf("U8_APPKEY") != -1)
						return kvInfo[1];
				}

			}catch(Exception)
			{
				Debug.Log("解析异常  U8Appkey!!!!!!!!!!!!!!!!!!!!!!!!!!");
				
			}


		return string.Empty;
	}

	public static void InitDNSUtils(string accountID,string secretKey)
	{
	}

	public static void SetPreResolveHosts(string[] hosts)
	{
	}

	public static string GetIpByHostAsync(string host)
	{
		return string.Empty;
	}


	//***************************************推送

	public static void PushInit()
	{
		// Each push method builds a new AndroidJavaClass on every call and passes the cached
		// activity first.
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.push.IPush");
		clazz.CallStatic("init",m_JavaActivity);
	}

	public static void PushEnableDebug(bool enable)
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.push.IPush");
		clazz.CallStatic("enableDebug",m_JavaActivity,enable);
	}

	public static void PushSetAlias(string alias)
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.push.IPush");
		clazz.CallStatic("setAlias",m_JavaActivity,alias);
	}

	public static void PushDeleteAlias()
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.push.IPush");
		clazz.CallStatic("deleteAlias",m_JavaActivity);
	}

	public static void PushAddTag(string tagName)
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.push.IPush");
		clazz.CallStatic("addTag",m_JavaActivity,tagName);
	}

	public static void PushDeleteTag(string tagName)
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.push.IPush");
		clazz.CallStatic("deleteTag",m_JavaActivity,tagName);
	}


	public static void GameVoiceInit()
	{
		AndroidJavaClass clazz = new AndroidJavaClass("com.vk.utils.GVoice");
		clazz.CallStatic("initEngine",m_JavaActivity);
	}
		
	public static void GotoNetworkSet()
	{
		
	}

}
