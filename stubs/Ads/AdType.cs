// Stand-in for the publisher's ad SDK: the kinds of ad it reports.
public enum AdType
{
    Banner,
    Interstitial,
    Rewarded
}
