/*
 * Drives the title scene. It loads user data and shows the current character walking over one
 * random background. Every 10 s it wipes the mask shader closed, swaps to another random
 * background and wipes it open again. The menu buttons start the game, open the shop, the
 * gunfighter picker, the store page or the leaderboard, or quit. The picker pauses the background
 * cycle; its close callback restarts the cycle and rebuilds the character if the choice changed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SocialPlatforms;


public class StartGameSceneUIRoot : MonoBehaviour
{
	[HideInInspector]
	public GameObject[] bgArray;

	public Image mask;
	public GameObject titleObject;
	public GameObject menuObject;

	public Button playButton;
	public Button gunfighterButton;
	public Button shopButton;
	public Button rateButton;
	public Button quitButton;
	public Button highScoreButton;

	private GameObject walkingPlayer;
	private int playerId;

	void Start ()
	{
		DataCenter.Instance.InitUserData ("1");

		playerId = DataCenter.Instance.CurrentProfile.playerId;
		CreateCharactor (playerId);
		// Eight background slots, filled lazily; only the random starting one exists at first.
		bgArray = new GameObject[8];

		int randomIndex = UnityEngine.Random.Range (0, 8);
		bgArray [randomIndex] = CreateBg (randomIndex + 1);

		// First swap after 5 s, then every 10 s; each swap takes 6 s of that time.
		InvokeRepeating ("ChangeBackground", 5f, 10f);
		mask.material.SetFloat ("_Center", -0.15f);

		gunfighterButton.onClick.AddListener (() => {
			titleObject.SetActive (false);
			menuObject.SetActive (false);
			mask.gameObject.SetActive (false);
			// Stops the next swap, a pending background change and the wipe in progress.
			CancelInvoke ();
			DOTween.Kill (mask);

			ChoseGunfighterManager.Create (() => {
				mask.gameObject.SetActive (true);
				mask.material.SetFloat ("_Center", -0.15f);
				InvokeRepeating ("ChangeBackground", 5f, 10f);

				titleObject.SetActive (true);
				menuObject.SetActive (true);

				// The character is rebuilt only when the picker changed the profile's playerId.
				if (DataCenter.Instance.CurrentProfile.playerId != playerId) {
					playerId = DataCenter.Instance.CurrentProfile.playerId;
					CreateCharactor (playerId);
				}
			});

			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		playButton.onClick.AddListener (() => {
			SceneLoader.Instance.LoadMainGameScene ();
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		shopButton.onClick.AddListener (() => {
			ShopUIManager.Create ();
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		rateButton.onClick.AddListener (() => {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		quitButton.onClick.AddListener (() => {
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
			if (AudioManager.Instance != null) {
				AudioManager.Instance.StopBgMusic ();
			}
			Application.Quit ();
		});

		// Assumes the active social platform is Google Play Games.
		highScoreButton.onClick.AddListener (() => {
			((GooglePlayGames.PlayGamesPlatform) Social.Active).ShowLeaderboardUI (Utility.LeaderboardId);
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		SoundUIManager.Create ();

		AudioManager.Instance.ResetBgMusic ();
		AudioManager.Instance.PlayBgMusic ();
		AdsManager.Instance.RequestInterstitial (AdsPosition.GameStart);
	}

	void OnDestroy ()
	{
		if (AudioManager.Instance != null) {
			AudioManager.Instance.StopBgMusic ();
		}
	}

	void CreateCharactor (int id)
	{
		// The previous walker is destroyed first, so only one character is on screen.
		if (walkingPlayer != null) {
			Destroy (walkingPlayer.gameObject);
			walkingPlayer = null;
		}

		var pref = Resources.Load ("prefab/player/player" + id) as GameObject;
		walkingPlayer = GameObject.Instantiate (pref);
		var controller = walkingPlayer.GetComponent<PlayerController> ();
		controller.transform.localPosition = new Vector3 (-3f, -3f, 0);
		var animator = controller.ShowOnStartGameScene ();
		animator.Play ("walk");
		controller.TouchEnable = false;
	}

	/// <summary>
	/// Tweens _Center from -0.15 to -1 over 3 s. Tagging the tween with mask lets
	/// DOTween.Kill(mask) stop it. ChangeBg is timed to run as this tween ends.
	/// </summary>
	void ChangeBackground ()
	{
		DOTween.To ((float x) => {
			mask.material.SetFloat ("_Center", x);
		}, -0.15f, -1f, 3f).SetTarget (mask);

		Invoke ("ChangeBg", 3f);
	}

	void ChangeBg ()
	{
		// The pick may repeat the current background. Slot i holds prefab bg(i+1), so index 3
		// loads bg4 on first use; every other slot is hidden.
		int randomIndex = UnityEngine.Random.Range (0, bgArray.Length);

		for (int i = 0; i < bgArray.Length; i ++) {
			if (i == randomIndex) {
				if (bgArray [i] != null) {
					bgArray [i].SetActive (true);
				} else {
					bgArray [i] = CreateBg (i + 1);
				}
			} else {
				if (bgArray [i] != null) {
					bgArray [i].SetActive (false);
				}
			}
		}

		DOTween.To ((float x) => {
			mask.material.SetFloat ("_Center", x);
		}, -1f, -0.15f, 3f).SetTarget (mask);
	}

	/// <summary>
	/// Not parented, so the background sits at the scene root.
	/// </summary>
	GameObject CreateBg (int index)
	{
		var pref = Resources.Load ("prefab/bg/bg" + index) as GameObject;
		var go = GameObject.Instantiate (pref);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
