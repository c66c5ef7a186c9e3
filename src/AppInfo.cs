using UnityEngine;

/// <summary>
/// This is a helper class used to define a few project properties (product name, app version)
/// </summary>
public class AppInfo
{
    //GAME INFO
    public const string buildMenuName    = "DaQing4RenMaJiang"; //+ADD the project's export/product name
    public const string bundleIdentifier = "com.gt.lobby.fenvolia10007"; //+ADD the project's identifier
    public const string version          = "3"; //+ADD the project's version

    /// <summary>
    /// Reference resolution in pixels, landscape 1136 by 640.
    /// </summary>
    public const int width = 1136;
    public const int height = 640;

    /// <summary>
    /// Mutable at runtime, unlike the constants above.
    /// </summary>
    public static string centerName = "szhall";

    public static string moduleName = "DaQing4RenMaJiang"; //+ADD the project's export/product name

    public const string GameName  = "冠通游戏中心"; //单推的名称，7000模块
}
