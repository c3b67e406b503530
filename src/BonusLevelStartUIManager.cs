using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Bonus round intro: the level's name and what to do; the start button hands over to the caller,
/// which closes the intro and opens fire.
/// </summary>
public class BonusLevelStartUIManager : MonoBehaviour
{
	public Text titleText;
	public Text detailText;
	public Button startButton;

	private System.Action startCallback;

	void Start ()
	{
		startButton.onClick.AddListener (() => {
			startCallback ();
		});
	}

	public static BonusLevelStartUIManager Create (LevelType levelType, string detail, System.Action onStart)
	{
		var pref = Resources.Load ("prefab/ui/bonus_level_start_ui") as GameObject;
		var go = GameObject.Instantiate (pref);
		var script = go.GetComponent<BonusLevelStartUIManager> ();
		script.transform.SetParent (GameObject.FindGameObjectWithTag ("ui_root").transform);
		script.transform.localPosition = Vector3.zero;
		script.transform.localScale = Vector3.one;
		var rt = script.GetComponent<RectTransform> ();
		rt.offsetMax = Vector2.zero;
		rt.offsetMin = Vector2.zero;

		// ShootTheBottleOnTree is shown as "SHOOT THE BOTTLE ON TREE".
		script.titleText.text = Regex.Replace (levelType.ToString (), "(?<=[a-z])(?=[A-Z])", " ").ToUpper ();
		script.detailText.text = detail;
		script.startCallback = onStart;
		return script;
	}
}
