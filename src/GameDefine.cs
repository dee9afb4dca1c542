/*
 * Game-wide constants and score text. Float scores are shown multiplied by 100 and truncated to an
 * integer with thousands separators, and getScoreTxt appends SCORE_UNIT.
 */
using UnityEngine;

public static class GameDefine {
	/** 共有URL */
	public static readonly string SHARE_URL = "http://nj.share.example/da/";

	/** ローカルに保存するキーの名前 */
	public static readonly string LOCAL_SAVE_DATA_NAME = "hcusd";

	/** ローカル保存できる数の最大数 */
	public static readonly int MAX_COUNT_FOR_SAVE_SCORE = 10;

	public static string getScoreTxt(float score) {
		// Example: 12.345 becomes 1234.5, the cast truncates it to 1234, and the text is
		// "1,234cm"; negative values truncate toward zero.
		return string.Format("{0:#,0}{1}", (int)(score * 100), SCORE_UNIT);
	}

	public static string getScoreOnlyTxt(float score) {
		// Same number as getScoreTxt but without the unit: 12.345 gives "1,234".
		return ((int)(score * 100)).ToString("#,0");
	}

	/// <summary>
	/// Buckets an integer score into an analytics label; each range includes its upper bound, so
	/// 5000 gives "0-5k" and 5001 gives "5-10k".
	/// </summary>
	public static string getScoreForAnaritics(int score) {
		if (score >= 0 && score <= 5000) {
			return "0-5k";
		}
		else if (score > 5000 && score <= 10000) {
			return "5-10k";
		}
		else if (score > 10000 && score <= 30000) {
			return "10-30k";
		}
		else if (score > 30000 && score <= 50000) {
			return "30-50k";
		}
		else if (score > 50000 && score <= 100000) {
			return "50-100k";
		}
		else if (score > 100000 && score <= 200000) {
			return "100k-200k";
		}
		else if (score > 200000 && score <= 300000) {
			return "200k-300k";
		}
		else if (score > 300000 && score <= 500000) {
			return "300k-500k";
		}
		else if (score > 500000 && score <= 700000) {
			return "500k-700k";
		}
		else if (score > 700000 && score <= 1000000) {
			return "700k-1m";
		}

		// Reached for anything above 1,000,000, and also for a negative score.
		return "1m over";
	}


	/** スコア単位 */
	public static readonly string SCORE_UNIT = "cm";

	/** ストアのUrl */
	public static class STORE_URL {
		public static readonly string IOS = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
		public static readonly string ANDROID = "market://details?id=YOUR_PACKAGE_NAME";
	}

	/** Continue時の設定 */
	public static class CONTINUE {
		/** このスコア数以降からContinueが使えるようになる */
		public static readonly int START_SCORE_COUNT = 3;

		/** このランクIN以降からContinueが使えるようになる */
		public static readonly int START_SCORE_RANK = 10;

		/** 一度の通常のContinueで何mスコアが前借されるのか */
		public static readonly float START_SCORE_OFFSET = 10f;
	}

	/**
	 * アドメブ関連の設定.
	 */
	public static class ADS {
		/** インタースチシャルの間隔 */
		public static readonly int SHOW_INTERSTISIAL_INTERVAL = 3;
	}

	/**
	 * 自社広告関連の設定値
	 */
	public static class VALSARA_ADS {
		/** 最大のアイコン数 */
		public static readonly int MAX_ICON_COUNT = 4;
		/** インタースチシャルに利用する図 */
		public static readonly int ONE_IN_FOR_INTERSTITIAL = 3;
	}
}
