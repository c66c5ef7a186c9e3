/// <summary>
/// Holds the resource build time as a compile-time string constant.
/// </summary>
public class ResBuildTime
{
    public const string BuildTime = "2018-06-13 11:57:28";
}
