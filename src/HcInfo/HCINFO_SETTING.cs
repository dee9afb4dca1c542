/*
 * Settings for the info request: this app's ID, which the ad code also uses to leave this app out,
 * the endpoint, a timeout in seconds, the PlayerPrefs cache key and the Resources path of the
 * fallback data.
 */
namespace HcInfo
{
	public static class HCINFO_SETTING
	{
		public static readonly int      MY_APP_ID                       = 7; //こちらのアプリのIDを設定してください
		public static readonly string   GET_URL                         = $"http://info.example/hcInfoForUnity/get.php";
		public static readonly int      TIME_OUT                        = 8;
		public static readonly string   PP_DATA                         = "hcinfo_app_data";
		public static readonly string	DEFAULT_DATA_RESOUCES_PATH       = "HcInfo/InfoData";	
	}
}
