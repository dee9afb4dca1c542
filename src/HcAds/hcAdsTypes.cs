/*
 * Ad kinds, ad outcomes and a finish event shared by the HcAds code.
 */
using System;

namespace HcAds
{
	public enum adsType
	{
		interstitial,
		wall,
	}

	public enum adsStatus
	{
		open,
		error,
	}

	public interface IHcAdsViewStatusHadler
	{
		event Action<int, bool> OnFinishAds;
	}
}
