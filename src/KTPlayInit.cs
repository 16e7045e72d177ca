/*
 * Persistent object that registers a KTPlay deep-link handler. An "AppStore.Rate" link records the
 * start time in Unix seconds. When the store view closes at least 30 seconds later, the rating is
 * reported through HttpHelper.IOS_Rate.
 */
using UnityEngine;
using System;
using LitJson;
using BrareRa;

public class KTPlayInit : MonoBehaviour {

	static bool m_isRating = false;
	static long m_rateStartTimeStamp = 0;


	private static KTPlay.KTPlayDeepLinkDelegate deepLinkDelegate = delegate(string linkScheme) {
		
		UnityEngine.Debug.LogError("linkScheme: " + linkScheme);
		if (linkScheme.Equals("AppStore.Rate")) {
			m_isRating = true;
			m_rateStartTimeStamp = GetTimeStamp();
		}
	};

	private static ResponseCallback rateCallback;

	void Awake()
	{
		DontDestroyOnLoad (this);
	}
	// Use this for initialization
	void Start () {

		KTPlay.SetDeepLinkDelegate(deepLinkDelegate);

	}

	private static long GetTimeStamp() {
		return  Convert .ToInt64( (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds) ;
	}

	private void SKStoreProductViewClose(string info) {
		if (m_isRating) {
			m_isRating = false;
			long nowTimeStamp = GetTimeStamp();
			// Example: a link at 1000 s and a close at 1029 s give 29, so nothing is reported. In
			// either case the rating flag is already cleared.
			if ((nowTimeStamp - m_rateStartTimeStamp) >= 30) {
				Debug.Log("Rating完成");
				HttpHelper.IOS_Rate (delegate(ResponseData data) {
				});
			}
		}
	}
}
