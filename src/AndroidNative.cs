/*
 * Shows battery and network signal on the UI, refreshing every 10 seconds. It also wraps static
 * calls into Android Java plugin classes that return ints. A failed Java call is logged and
 * reported as -1, which the four wrappers pass on unchanged.
 */
using UnityEngine;  
using UnityEngine.UI;  

public class AndroidNative : MonoBehaviour {  
    public Slider _slider;  
    public Text _butterryLevel;  
    public Text _signalStrength;

    private void Start()
    {  
        // The first refresh comes after 1 second, then every 10. The string must match the method
        // name UpdateUI.
        InvokeRepeating("UpdateUI", 1f, 10f);  
    }  
    private void UpdateUI()
    {  
        _butterryLevel.text = "电量级别：" + BatteryState()+"电量："+ BatteryLevel();  
        // BatteryLevel is queried a second time here, and a reading of 80 sets the slider to 0.8.
        _slider.value = BatteryLevel() * 1f / 100;  
   
        if (Application.internetReachability == NetworkReachability.NotReachable)  
        {  
            _signalStrength.text = "没有任何可用的网络！";  
        }  
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)  
        {  
            //WiFi网络, 得到信号强度  
            int tempWIFI = GetWIFISignalStrength();  
            _signalStrength.text = "wifi：" + tempWIFI + "格子数： " + GetSignalLevel(tempWIFI);  
        }  
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)  
        {
            //2G/3G/4G网络, 得到信号强度  
            int tempTelephony = GetTeleSignalStrength();  
            _signalStrength.text = "信号：" + tempTelephony + "格子数： " + GetSignalLevel(tempTelephony);  
        }  
    }  
    /// <summary>  
    /// 转换网络数值获取信号格子数：信号绝对值小于小于85,就显示满格（5格），大于等于85小于95显示（4格），大于等于95小于105显示（3格），大于等于105小于115显示（2格），大于等于115小于140显示（1格）  
    /// </summary>  
    /// <param name="value">Value.</param>  
    private int GetSignalLevel(int value)  
    {  
        // Maps dBm to bars: -90 gives 4, -100 gives 3, and -140 or lower gives -1. Any value above
        // -85, including the -1 from a failed plugin call, gives 5.
        if (value > -85)
        {  
            return 5;  
        }  
        else if (value <= -85 && value > -95)
        {  
            return 4;  
        }  
        else if (value <= -95 && value > -105)
        {  
            return 3;  
        }  
        else if (value <= -105 && value > -115)
        {  
            return 2;  
        }  
        else if (value <= -115 && value > -140)
        {  
            return 1;  
        }  
        else
        {  
            return -1;
        }  
    }  
  
    #region 安卓插件手机状态方法  
    public static int CallStatic(string className, string methodName, params object[] args)  
    {  
        try {  
            using AndroidJavaObject jo = new AndroidJavaObject(className);//获得java类的实例  
            int state = jo.CallStatic<int>(methodName, args);//调用静态方法  
            return state;
        }  
        catch (System.Exception ex) {  
            // Any exception is logged as a warning and falls through to the -1 result.
            Debug.LogWarning(ex.Message);
        }  
        return -1;  
  
    }  
  
    public static int BatteryState()
    {
        return CallStatic("com.moon.xzdd122.GetBattery", "BatteryState", new object[0]);
    }  
    public static int BatteryLevel()
    {  
        return CallStatic("com.moon.xzdd122.GetBattery", "BatteryLevel", new object[0]);  
    }  
    public static int GetWIFISignalStrength()
    {  
        return CallStatic("com.moon.xzdd122.GetWIFIRssi", "GetWIFISignalStrength", new object[0]);  
    }  
    public static int GetTeleSignalStrength()
    {  
        return CallStatic("com.moon.xzdd122.GetWIFIRssi", "GetTeleSignalStrength", new object[0]);  
    }  
    #endregion  
}  
