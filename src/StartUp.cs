using UnityEngine;

public class StartUp : MonoBehaviour {
	// Use this for initialization
	void Start () {

		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setIsDebug (true);

		#if UNITY_IOS
		AppsFlyer.setAppID ("YOUR_APP_ID");
		#endif

		AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
	}

}
