using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gunfighter chooser opened from the start screen: one fighter at a time, starting from the one in
/// use; a locked fighter shows the user level that unlocks it and cannot be chosen.
/// </summary>
public class ChoseGunfighterManager : MonoBehaviour
{
	public Transform charactorRoot;
	public Text nameText;
	public Text lockText;
	public Button previousButton;
	public Button nextButton;
	public Button choseButton;
	public Button backButton;

	public System.Action closeCallback;

	private GameObject charactor;
	private int showId;

	void Start ()
	{
		ShowCharactor (DataCenter.Instance.CurrentProfile.playerId);

		// Previous and next wrap around the list of fighters.
		previousButton.onClick.AddListener (() => {
			int count = DataCenter.Instance.playerName.Length;
			ShowCharactor ((showId + count - 1) % count);
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		nextButton.onClick.AddListener (() => {
			ShowCharactor ((showId + 1) % DataCenter.Instance.playerName.Length);
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		choseButton.onClick.AddListener (() => {
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
			if (IsLocked (showId)) {
				return;
			}
			Profile profile = DataCenter.Instance.CurrentProfile;
			profile.playerId = showId;
			profile.SavePlayerId ();
			Close ();
		});

		backButton.onClick.AddListener (() => {
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
			Close ();
		});
	}

	bool IsLocked (int id)
	{
		return DataCenter.Instance.playerUnlockLevel [id] > DataCenter.Instance.CurrentProfile.userLevel;
	}

	void Close ()
	{
		Destroy (gameObject);
		if (closeCallback != null) {
			closeCallback ();
		}
	}

	/// <summary>
	/// Replaces the fighter under charactorRoot; the display calls come before its Start, which
	/// reads them, and touch is off so taps on the chooser don't draw its gun.
	/// </summary>
	void ShowCharactor (int id)
	{
		if (charactor != null) {
			Destroy (charactor);
		}
		showId = id;

		var pref = Resources.Load ("prefab/player/player" + id) as GameObject;
		charactor = GameObject.Instantiate (pref);
		var controller = charactor.GetComponent<PlayerController> ();
		controller.ShowOnSelectCharactorUI ();
		controller.OnChoseGunFighter ();
		charactor.transform.SetParent (charactorRoot);
		charactor.transform.localPosition = Vector3.zero;
		charactor.transform.localScale = Vector3.one;
		controller.TouchEnable = false;

		nameText.text = DataCenter.Instance.playerName [id];
		lockText.gameObject.SetActive (IsLocked (id));
		lockText.text = "LV " + DataCenter.Instance.playerUnlockLevel [id];
	}

	public static void Create (System.Action onClose)
	{
		var pref = Resources.Load ("prefab/ui/chose_gunfighter_ui") as GameObject;
		var go = GameObject.Instantiate (pref);
		var script = go.GetComponent<ChoseGunfighterManager> ();
		script.transform.SetParent (GameObject.FindGameObjectWithTag ("ui_root").transform);
		script.transform.localPosition = Vector3.zero;
		script.transform.localScale = Vector3.one;
		var rt = script.GetComponent<RectTransform> ();
		rt.offsetMax = Vector2.zero;
		rt.offsetMin = Vector2.zero;
		script.closeCallback = onClose;
	}
}
