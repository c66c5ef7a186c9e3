/*
 * Measures round-trip time with Unity's Ping, polled each frame in Update. GetPing resolves the
 * host, starts a new ping and returns the value from the previously finished ping, so results lag
 * by one call. The first call returns 0.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;



public class UtilPing :MonoBehaviour{
  

     static int pingValue ;

    static Ping myPing = null;
    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
		if (myPing!=null && myPing.isDone)
        {
            pingValue = myPing.time;
            myPing.DestroyPing();
            myPing = null;
        }
	}

    public static int GetPing(string ipaddress)
    {
        int tempPingValue = pingValue;
        // The next call returns -1 if this ping has not finished by then.
        pingValue = -1;
        System.Net.IPAddress hostIP=null;

        if(!System.Net.IPAddress.TryParse(ipaddress, out hostIP))
        {
			IPHostEntry hostInfo = System.Net.Dns.GetHostEntry(ipaddress);
			// For a host name, the first resolved address is used.
			hostIP = hostInfo.AddressList[0];
        }
        if (myPing != null) myPing.DestroyPing();
        myPing = new Ping(hostIP.ToString());
     
        return tempPingValue;
    }

    /// <summary>
    /// Returns 0 for mobile data, 1 for a local network and -1 otherwise.
    /// </summary>
    public static int GetNetworkType() {

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return 0;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return 1;
        }   
        return -1;
	}
}
