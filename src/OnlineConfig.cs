/*
 * Holds six ad and banner settings in a scene-wide singleton. Start first loads them from
 * PlayerPrefs, or from built-in defaults, and then requests JSON for the app key. If that request
 * succeeds, the JSON values overwrite the settings. Until the download finishes, readers get the
 * cached or default values.
 */
using UnityEngine;

using System;
using System.Collections;

[Serializable]
class ConfigData
{
	public int a;
	public int b;
	public int c;
	public int d;
	public int e;
	public int f;
}

public class OnlineConfig : MonoBehaviour
{
	public static OnlineConfig Instance;

	[HideInInspector]
	public string appkey;
	[HideInInspector]
	public int StartAds;
	[HideInInspector]
	public int MiddleAds;
	[HideInInspector]
	public int EndAds;
	[HideInInspector]
	public int MixAdsProp;
	[HideInInspector]
	public int MiddleAdsProp;
	[HideInInspector]
	public int ShowBanner;

	string keyPrefix = "config_";
	int defaultA = 1;
	int defaultB = 2;
	int defaultC = 4;
	int defaultD = 30;
	int defaultE = 100;
	int defaultF = 1;

	public string url = "http://203.0.113.10/onlineconfig/config.php?appkey=";

	void Awake ()
	{
		Instance = this;
	}

	void OnDestroy ()
	{
		Instance = null;
	}

	IEnumerator Start ()
	{
		StartAds = PlayerPrefs.GetInt (keyPrefix + "a", defaultA);
		MiddleAds = PlayerPrefs.GetInt (keyPrefix + "b", defaultB);
		EndAds = PlayerPrefs.GetInt (keyPrefix + "c", defaultC);
		MixAdsProp = PlayerPrefs.GetInt (keyPrefix + "d", defaultD);
		MiddleAdsProp = PlayerPrefs.GetInt (keyPrefix + "e", defaultE);
		ShowBanner = PlayerPrefs.GetInt (keyPrefix + "f", defaultF);

		WWW www = new WWW (url + appkey);
		yield return www;

		// Only a reply with no error and a non-empty body replaces the values. JsonUtility leaves
		// any key missing from the JSON at 0, so a partial reply sets that setting to zero.
		if (string.IsNullOrEmpty (www.error) && !string.IsNullOrEmpty (www.text)) {
			ConfigData cd = JsonUtility.FromJson<ConfigData> (www.text);
			if (cd != null) {
				StartAds = cd.a;
				MiddleAds = cd.b;
				EndAds = cd.c;
				MixAdsProp = cd.d;
				MiddleAdsProp = cd.e;
				ShowBanner = cd.f;
			}
		}
		www.Dispose ();
	}
}
