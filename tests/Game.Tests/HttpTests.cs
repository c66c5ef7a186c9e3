using System.Net;
using UnityEngine;
using Xunit;

/// <summary>UtilPing, the network checks and the HTTP jobs of the lobby client.</summary>
public class HttpTests
{
    [Fact]
    public void GetPingGivesThePreviousMeasurementAndMinusOneWhileUnfinished()
    {
        Scene.New<UtilPing>();
        UtilPing.GetPing("127.0.0.1");
        FrameDriver.RunFrames(2);
        Assert.Equal(1, UtilPing.GetPing("127.0.0.1"));   // the loopback answered in 1 ms
        Assert.Equal(-1, UtilPing.GetPing("127.0.0.1"));  // no frame ran: the last ping is not done
        Assert.Equal(1, UtilPing.GetNetworkType());         // the stand-in's network is a LAN
    }
}
