using UnityEngine;

#if UNITY_IOS || UNITY_ANDROID
using GoogleMobileAds.Api;
#endif
[System.Serializable]
public class AdmobEvent : UnityEngine.Events.UnityEvent<admob_type, admob_state>{}
