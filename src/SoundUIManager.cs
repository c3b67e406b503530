/*
 * Puts a sound toggle under ui_root. Each press flips AudioManager's sound status, shows the
 * disabled icon while sound is off, and plays a click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundUIManager : MonoBehaviour
{
	public Button soundButton;
	public GameObject disableIcon;

	void Start ()
	{
		RectTransform rt = GetComponent<RectTransform> ();

		// Both anchors at (1,1) pin the button to the top-right corner; it sits 40 units left of
		// and below that corner and measures 55 by 52.
		rt.anchoredPosition = new Vector2 (-40f, -40f);
		rt.anchorMin = rt.anchorMax = Vector2.one;
		rt.sizeDelta = new Vector2 (55f, 52f);

		disableIcon.SetActive (!AudioManager.Instance.SoundStatus);

		soundButton.onClick.AddListener (() => {
			AudioManager.Instance.SoundStatus = !AudioManager.Instance.SoundStatus;
			disableIcon.SetActive (!AudioManager.Instance.SoundStatus);
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});
	}

	public static void Create ()
	{
		var pref = Resources.Load ("prefab/ui/sound_button") as GameObject;
		var go = GameObject.Instantiate (pref);
		var script = go.GetComponent<SoundUIManager> ();
		script.transform.SetParent (GameObject.FindGameObjectWithTag ("ui_root").transform);
		script.transform.localScale = Vector3.one;
		script.transform.localPosition = Vector3.zero;
	}
}
