/*
 * Declares the data shapes that the ad code loads from asset bundles, plus shared constants.
 * Interstitial and wall entries hold sprites keyed by appID. manager joins those entries to
 * hcAdsMeta entries with the same appID to get names and store URLs. hcAdsNativeData is built at
 * runtime from that join rather than loaded. The nested name classes pair each bundle name with
 * the asset name read from that bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HcAds
{
    public class hcAdsInterData : ScriptableObject
	{
        public hcAdsInterContent[]  contents;
	}
	[Serializable]
    public class hcAdsInterContent
    {
		public int          appID;
		public Sprite[]     sprites;
        public float        animSpeed;
        public bool         animLoop;
    }

	public class hcAdsMetaData : ScriptableObject
	{
		public hcAdsMeta[]  contents;
	}
	[Serializable]
	public class hcAdsMeta
	{
		public int			appID;
		public string		appName;
		public string		appDisc;
		public string		iosUrl;
		public string		androidUrl;
	}

	public class hcAdsNativeData
	{
		public List<hcAdsNativeContent> contents;
	}
	[Serializable]
	public class hcAdsNativeContent
	{
		public hcAdsMeta    meta;
		public Sprite		sprite;
	}

	public class hcAdsWallData : ScriptableObject
	{
		public hcAdsWallContent[]   contents;
	}
	[Serializable]
	public class hcAdsWallContent
	{
		public int		appID;
		public Sprite	sprite;
	}

    public static class HCADS_SETTING
    {
		/// <summary>
		/// PlayerPrefs key under which manager saves the interstitial rotation index, so the
		/// rotation carries on after a restart.
		/// </summary>
		public static readonly string PP_INTER_COUNT = "hcads_inter_count";

		/// <summary>
		/// Maps a language to the asset bundle variant suffix that manager activates. Any language
		/// not listed falls back to "jp" through the default case, so French gives "jp".
		/// </summary>
		public static string getVariantStgForHcAds (this SystemLanguage lang)
		{
			switch (lang)
			{
				case SystemLanguage.English:		return "en";
				case SystemLanguage.Japanese:		return "jp";
				case SystemLanguage.ChineseSimplified:		return "zhs";
				case SystemLanguage.ChineseTraditional:		return "zht";
				case SystemLanguage.Korean:		return "ko";
				default:					return "jp";
			}
		}

		public static class ASSETS_BUNDLE_NAMES
		{
			public static readonly string META              = "hcadsmeta";
			public static readonly string INTERSTITIAL      = "hcadsinter";
			public static readonly string WALL              = "hcadswall";
		}
		public static class ASSETS_NAMES
		{
			public static readonly string META              = "hcAdsMetaData";
			public static readonly string INTERSTITIAL      = "hcAdsInterData";
			public static readonly string WALL              = "hcAdsWallData";
		}
		public static class PREFAB_NAME
		{
			/// <summary>
			/// Paths inside a Resources folder, loaded with Resources.Load by the view classes.
			/// </summary>
			public static readonly string INTERSTITIAL  	= "HcAds/interstitial";
			public static readonly string WALL   	    	= "HcAds/wall";
			public static readonly string WALL_CONTENT  	= "HcAds/wallContent";
		}
	}
}
