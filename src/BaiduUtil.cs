/*
 * Unity component that reads the device position through Unity's location service, calls three
 * Baidu web endpoints (a geocoder lookup for a location, a coordinate conversion and a walking
 * route matrix) and computes a local distance between two points. Every result goes to Lua through
 * Util.CallMethod on "BaiduMapWeb", with the raw response or empty strings and an ErrorType name.
 * GetGPS runs as a coroutine and answers later. The HTTP methods block until the download returns
 * and read baiduAK each time they build a URL, so SetBaiduAK must run before requests that need
 * the new key.
 */
using LuaFramework;
using System;
using System.Collections;
using System.Net;
using System.Text;
using UnityEngine;

/// <summary>
/// 此类适用于unity获取定位信息、调用百度web定位、调用百度web坐标转换、调用百度web距离计算
/// </summary>
public class BaiduUtil : MonoBehaviour
{
    //百度定位请求url
    private string baiduLoationURL = @"http://api.map.baidu.com/geocoder/v2/?&location={0},{1}&output=json&pois=1&ak={2}";
    //百度距离请求url
    private string distanceURL = @"http://api.map.baidu.com/routematrix/v2/walking?output=json&origins={0}&destinations={1}&ak={2}";
    //百度坐标转换请求url
    private string cdTransformURL = @"http://api.map.baidu.com/geoconv/v1/?coords={0},{1}&from=1&to=5&ak={2}";
    //百度AK
    private string baiduAK = "YOUR_BAIDU_AK";
    //地球半径
    private double EARTH_RADIUS = 6378137.0;

    //通过Unity调用移动设备定位SDK获取经纬度
    public void GetGPS()
    {
        // Returns at once; the position arrives later through OnPhoneLocationResponseResult, sent
        // from the coroutine.
        StartCoroutine(StartGPS());
    }

    //调用百度web定位
    public void HttpRuquestBaiduWeb(string latitude, string longitude)
    {
        // The JSON body is passed to Lua unparsed. Because the success callback sits inside the
        // try, an exception thrown by it also leads to the error callback.
        try
        {
            string result = string.Empty;
            
            using WebClient webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            // Latitude goes first, then longitude, then the key.
            string get_url = string.Format(baiduLoationURL, latitude, longitude, baiduAK);
            result = webClient.DownloadString(get_url);
            Util.Log("百度定位成功");
            Util.Log("BaiduWeb BaiduWebInfoCallBack");
            Util.CallMethod("BaiduMapWeb", "OnBaiduLocationResponseResult", result, ErrorType.Success.ToString());
        }
        catch (Exception)
        {
            Util.Log("百度位置定位请求异常！");
            Util.CallMethod("BaiduMapWeb", "OnBaiduLocationResponseResult", string.Empty, ErrorType.BaiduLocationError.ToString());
        }
    }

    //调用百度web坐标转换
    public void HttpRuquestBaiduWebCDTranform(string latitude, string longitude)
    {
        try
        {
            string result = string.Empty;

            using WebClient webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            // Unlike the location request, longitude comes before latitude in coords; the from and
            // to codes are fixed in the URL.
            string get_url = string.Format(cdTransformURL, longitude, latitude, baiduAK);
            result = webClient.DownloadString(get_url);
            Util.Log("百度坐标转换成功");
            Util.Log("BaiduWeb BaiduWebInfoCallBack");
            Util.CallMethod("BaiduMapWeb", "OnBaiduCDTansformResponseResult", result, ErrorType.Success.ToString());
        }
        catch (Exception)
        {
            Util.Log("百度坐标转换请求异常！");
            Util.CallMethod("BaiduMapWeb", "OnBaiduCDTansformResponseResult", string.Empty, ErrorType.BaiduCDTransformError.ToString());
        }
    }

    //调用百度web距离计算
    public void HttpRuquestBaiduWebDistance(string originsLatAndLng, string destinationsLatAndLng)
    {
        try
        {
            string result = string.Empty;

            using WebClient webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            // Both strings are inserted as given, so the caller must pass them already in the form
            // the service expects.
            string get_url = string.Format(distanceURL, originsLatAndLng, destinationsLatAndLng, baiduAK);
            result = webClient.DownloadString(get_url);
            Util.Log("百度距离计算成功");
            Util.Log("BaiduWeb BaiduWebInfoCallBack");
            Util.CallMethod("BaiduMapWeb", "OnBaiduDistanceResponseResult", result, ErrorType.Success.ToString());
        }
        catch (Exception)
        {
            Util.Log("百度距离计算请求异常！");
            Util.CallMethod("BaiduMapWeb", "OnBaiduDistanceResponseResult", string.Empty, ErrorType.BaidDistanceError.ToString());
        }
    }

    //Unity和Android计算算法
    public double LantitudeLongitudeDist(double lon1, double lat1, double lon2, double lat2)
    {
        // Worked example: (lon 0, lat 0) to (lon 90, lat 0) gives points (R,0,0) and (0,R,0),
        // chord d = R√2, cos theta = (2R² − 2R²)/(2R²) = 0, theta = π/2, so dist = R·π/2 ≈
        // 10,018,754 m. Note that longitude comes before latitude in the parameters.
        double radLat1 = rad(lat1);
        double radLat2 = rad(lat2);
        double radLon1 = rad(lon1);
        double radLon2 = rad(lon2);

        // Turns latitude into the angle from the north pole: north 30° becomes 60° and south 30°
        // becomes 120°, so both branches equal π/2 minus the signed latitude.
        if (radLat1 < 0)
            radLat1 = Math.PI / 2 + Math.Abs(radLat1);
        else
            radLat1 = Math.PI / 2 - Math.Abs(radLat1);
        // A negative longitude is moved into 0..2π, so −90° becomes 270°, which is the same
        // meridian.
        if (radLon1 < 0)
            radLon1 = Math.PI * 2 - Math.Abs(radLon1);
        if (radLat2 < 0)
            radLat2 = Math.PI / 2 + Math.Abs(radLat2);
        else
            radLat2 = Math.PI / 2 - Math.Abs(radLat2);
        if (radLon2 < 0)
            radLon2 = Math.PI * 2 - Math.Abs(radLon2);
        double x1 = EARTH_RADIUS * Math.Cos(radLon1) * Math.Sin(radLat1);
        double y1 = EARTH_RADIUS * Math.Sin(radLon1) * Math.Sin(radLat1);
        double z1 = EARTH_RADIUS * Math.Cos(radLat1);

        double x2 = EARTH_RADIUS * Math.Cos(radLon2) * Math.Sin(radLat2);
        double y2 = EARTH_RADIUS * Math.Sin(radLon2) * Math.Sin(radLat2);
        double z2 = EARTH_RADIUS * Math.Cos(radLat2);

        double d = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) + (z1 - z2) * (z1 - z2));

        // The law of cosines on the triangle of two radii and chord d gives the central angle;
        // multiplying it by the radius gives the surface arc in meters.
        double theta = Math.Acos((EARTH_RADIUS * EARTH_RADIUS + EARTH_RADIUS * EARTH_RADIUS - d * d) / (2 * EARTH_RADIUS * EARTH_RADIUS));

        double dist = theta * EARTH_RADIUS;

        return dist;
    }

    #region private

    /// <summary>
    /// Members reach Lua by name through ToString, so renaming one changes the string the Lua side
    /// receives.
    /// </summary>
    private enum ErrorType
    {
        Success,
        LocationServiceDisable,
        LocationServiceTimeOut,
        NotGetLocation,
        BaiduLocationError,
        BaiduCDTransformError,
        BaidDistanceError,
    };

    private double rad(double d)
    {
        return d * Math.PI / 180.0;
    }

    public void SetBaiduAK(string AK_Baidu)
    {
        baiduAK =  AK_Baidu;
    }

    #endregion

    #region  private

    //启动Unity定位服务
    private IEnumerator StartGPS()
    {
        string strInfo = "开始获取GPS信息";

        // Start has not been called on this path, so it returns without calling Stop.
        if (!Input.location.isEnabledByUser)
        {
            strInfo = "位置服务不可用";
            Util.Log(strInfo);
            Util.CallMethod("BaiduMapWeb", "OnPhoneLocationResponseResult", string.Empty, string.Empty, ErrorType.LocationServiceDisable.ToString());
            yield break;
        }

        strInfo = "启动位置服务";

        Input.location.Start();

        // Polls once a second, for at most 20 seconds, while the service is still initializing.
        int maxWait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            strInfo = Input.location.status.ToString() + ">>>" + maxWait.ToString();
            Util.Log(strInfo);
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // maxWait only drops below 1 once all 20 waits have run, which is treated as a timeout.
        if (maxWait < 1)
        {
            strInfo = "服务初始化超时";
            Util.Log(strInfo);
            Util.CallMethod("BaiduMapWeb", "OnPhoneLocationResponseResult", string.Empty, string.Empty, ErrorType.LocationServiceTimeOut.ToString());
            Input.location.Stop();
            yield break;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            strInfo = "无法确定设备位置";
            Util.Log(strInfo);
            Util.CallMethod("BaiduMapWeb", "OnPhoneLocationResponseResult", string.Empty, string.Empty, ErrorType.NotGetLocation.ToString());
            Input.location.Stop();
            yield break;
        }

        strInfo = "unity定位成功";
        Util.Log(strInfo);
        strInfo = "Location: \r\n" +
        "纬度：" + Input.location.lastData.latitude + "\r\n" +
        "经度：" + Input.location.lastData.longitude + "\r\n" +
        "海拔：" + Input.location.lastData.altitude + "\r\n" +
        "水平精度：" + Input.location.lastData.horizontalAccuracy + "\r\n" +
        "垂直精度：" + Input.location.lastData.verticalAccuracy + "\r\n" +
        "时间戳：" + Input.location.lastData.timestamp;

        Util.Log(strInfo);

        string  lat = Input.location.lastData.latitude.ToString();
        string lng = Input.location.lastData.longitude.ToString();

        // Each exit path after Start calls Stop, so one GetGPS call gives at most one reading.
        Util.CallMethod("BaiduMapWeb", "OnPhoneLocationResponseResult", lat, lng, ErrorType.Success.ToString());

        Input.location.Stop();
    }
    #endregion

}
