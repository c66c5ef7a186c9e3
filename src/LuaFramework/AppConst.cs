/*
 * Central configuration: compile-time flags and numbers, static paths built from
 * Application.dataPath and AppInfo.moduleName, and per-game lists of asset-bundle prefab folders.
 * GetCurrentGameModulePrefabPath picks one of those lists from the current module name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
	public class AppConst
	{
		/// <summary>
		/// The const values are compiled into every call site, so changing one needs a rebuild of
		/// the code that reads it.
		/// </summary>
		public const bool DebugMode = false;
		public const bool LuaByteMode = true;
		public const bool LuaBundleMode = true;
		public const bool WebMode = false;
		public const int splashMode = 1;
		public const int AssetVersion = 2;
		public const int Version = 2;
		public const int GameFrameRate = 60;
		public const string ExtName = ".u3d";
		public const float viewScale = 1f;
		public const string AssetsConfig = "AssetsList";
		public const bool Encryption = false;

		/// <summary>
		/// Unlike the constants above, these statics can be reassigned while the app runs.
		/// </summary>
		public static bool LoadPrefabEditorMode = false;
		public static string AssetsUrl = "http://update1.example/update/m/szhall/";
		/// <summary>
		/// Static initializers run once when the type is first used. Paths using AppInfo.moduleName
		/// keep the name it had at that moment, even if it changes later.
		/// </summary>
		public static string FrameworkRoot = Application.dataPath + "/_GameCenter/LuaFramework";
		public static string ClientLuaRoot = Application.dataPath + "/_GameCenter/ClientLua";
		public static string IosAppDownloadUrl = string.Empty;
		public static string GamePath = Application.dataPath + "/_GameModule/" + AppInfo.moduleName;
		public static string ModuleConfig = "Assets/TGameStreamAssets/" + AppInfo.moduleName;
		public static string gameClientLuaRoot = Application.dataPath + "/_GameModule/" + AppInfo.moduleName + "/Script";

		/// <summary>
		/// Hall UI prefab folders, listed separately from the per-game lists below.
		/// </summary>
		public static List<string> HallPrefabPath = new List<string>()
		{
			"Assets/_GameCenter/_AssetsBundleRes/prefab/ActivityPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/CommonPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/CreateRoomPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/HallPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/LoginPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/PersonPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/ShopPre",
			"Assets/_GameCenter/_AssetsBundleRes/prefab/OtherPre"
		};

		public static List<string> DQ4RMJ_PrefabPath = new List<string>()
		{
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab/BetView",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab/GameView",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab/Other",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab/OverView",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/effects"
		};

		public static List<string> DB2RMJ_PrefabPath = new List<string>()
		{
			"Assets/_GameModule/DongBei2RenMaJiang/_AssetsBundleRes/prefab/BetView",
			"Assets/_GameModule/DongBei2RenMaJiang/_AssetsBundleRes/prefab/GameView",
			"Assets/_GameModule/DongBei2RenMaJiang/_AssetsBundleRes/prefab/Other",
			"Assets/_GameModule/DongBei2RenMaJiang/_AssetsBundleRes/prefab/OverView",
			"Assets/_GameModule/DongBei2RenMaJiang/_AssetsBundleRes/effects"
		};

		public static List<string> LFDDZ_PrefabPath = new List<string>()
		{
			"Assets/_GameModule/LeFanDouDiZhu/_AssetsBundleRes/prefab_battle",
			"Assets/_GameModule/LeFanDouDiZhu/_AssetsBundleRes/prefab_effect",
			"Assets/_GameModule/LeFanDouDiZhu/_AssetsBundleRes/prefab_over",
			"Assets/_GameModule/LeFanDouDiZhu/_AssetsBundleRes/prefab_setting"
		};

		public static List<string> MDDZ_PrefabPath = new List<string>()
		{
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/effect"
		};

		public static List<string> NiuNiu_PrefabPath = new List<string>()
		{
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab_battle",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab_chat",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab_effects",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab_other",
			"Assets/_GameModule/DaQing4RenMaJiang/_AssetsBundleRes/prefab_over"
		};

		public static List<string> GetCurrentGameModulePrefabPath()
		{
			string moduleName = AppInfo.moduleName;
			// Matching is exact and case-sensitive; any other name, including null, falls through
			// to NiuNiu_PrefabPath. For example, "LeFanDouDiZhu" returns LFDDZ_PrefabPath.
			switch (moduleName)
			{
			case "DaQing4RenMaJiang":
				// Returns the shared static list itself, so a caller that changes it changes what
				// later calls return.
				return DQ4RMJ_PrefabPath;
			case "DongBei2RenMaJiang":
				return DB2RMJ_PrefabPath;
			case "LeFanDouDiZhu":
				return LFDDZ_PrefabPath;
			case "MatchDouDiZhu":
				return MDDZ_PrefabPath;
			default:
				return NiuNiu_PrefabPath;
			}
		}
	}
}
