// Stand-in for the iOS native bridge (XcodeSDKManager): plain device answers, data and clipboard kept in memory.
using UnityEngine;

public class XcodeSDKManager
{
    private static XcodeSDKManager instance;
    private string savedData = "";
    private string clipboard = "";

    static XcodeSDKManager()
    {
        FrameDriver.Resetting += delegate { instance = null; };
    }

    public static XcodeSDKManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new XcodeSDKManager();
            }
            return instance;
        }
    }

    public string GetIPhoneUUID()
    {
        return "";
    }

    public float GetMoblieBattery()
    {
        return 100f;
    }

    public string GetData()
    {
        return savedData;
    }

    public void SaveData(string data)
    {
        savedData = data ?? "";
    }

    public void PlayerRequestOrderid(string id)
    {
    }

    public void PlayerBuyProduct(string id)
    {
    }

    public void CopyClipboard(string text)
    {
        clipboard = text ?? "";
    }

    public string PasteCallback()
    {
        return clipboard;
    }
}
