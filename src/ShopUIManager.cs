/*
 * Runs the shop screen: it blocks player and enemy input while open, shows a preview of the
 * current character, switches between the gun, hat and lives lists, and handles every tile click.
 * Create builds the screen under ui_root and sets its options before Start reads them. Buying
 * spends coins after a confirm dialog and saves; equipping clears the previous item's in-use flag,
 * sets the new one and refreshes the preview sprite. Back destroys the screen and runs the close
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUIManager : MonoBehaviour
{
	public static ShopUIManager Instance;

	private PlayerController playerController;

	public ScrollRect scrollRect;
	public Transform charactorRoot;
	public Text coinText;
	public Text levelText;
	public Text livesText;
	public RectTransform gunListTransform;
	public RectTransform hatListTransform;
	public RectTransform livesListTransform;
	public Button hatButton;
	public Button gunButton;
	public Button livesButton;
	public Button backButton;
	[HideInInspector]
	public bool showBuyLivesOnStart = false;

	public System.Action closeCallback;

	/// <summary>
	/// Blink step counter for the coin text, reset to 0 when a blink starts or ends.
	/// </summary>
	private int shiningTime = 0;
	private float shiningInterval = 0.2f;

	void OnDestroy ()
	{
		Instance = null;

		// Undoes the UiCovered flags set in Awake, so the controllers take input again once the
		// shop is gone.
		if (DataCenter.Instance.playerController != null) {
			DataCenter.Instance.playerController.UiCovered = false;
		}

		if (DataCenter.Instance.enemyController != null) {
			DataCenter.Instance.enemyController.UiCovered = false;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		Instance = this;

		// Set in Awake so the controllers are covered from the moment Create instantiates the
		// shop.
		if (DataCenter.Instance.playerController != null) {
			DataCenter.Instance.playerController.UiCovered = true;
		}

		if (DataCenter.Instance.enemyController != null) {
			DataCenter.Instance.enemyController.UiCovered = true;
		}
	}

	void Start ()
	{
		CreateCharactor ();

		coinText.text = DataCenter.Instance.CurrentProfile.coin + "";
		levelText.text = DataCenter.Instance.CurrentProfile.userLevel + "";
		livesText.text = DataCenter.Instance.CurrentProfile.lives + "";

		// Create sets this flag after instantiating, which is before Start runs, so the lives list
		// can open first.
		if (showBuyLivesOnStart) {
			gunListTransform.gameObject.SetActive (false);
			hatListTransform.gameObject.SetActive (false);
			livesListTransform.gameObject.SetActive (true);
			scrollRect.content = livesListTransform;
		} else {
			gunListTransform.gameObject.SetActive (true);
			hatListTransform.gameObject.SetActive (false);
			livesListTransform.gameObject.SetActive (false);
			scrollRect.content = gunListTransform;
		}

		gunButton.onClick.AddListener (() => {
			gunListTransform.gameObject.SetActive (true);
			hatListTransform.gameObject.SetActive (false);
			livesListTransform.gameObject.SetActive (false);
			scrollRect.content = gunListTransform;
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		hatButton.onClick.AddListener (() => {
			gunListTransform.gameObject.SetActive (false);
			hatListTransform.gameObject.SetActive (true);
			livesListTransform.gameObject.SetActive (false);
			scrollRect.content = hatListTransform;
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		livesButton.onClick.AddListener (() => {
			gunListTransform.gameObject.SetActive (false);
			hatListTransform.gameObject.SetActive (false);
			livesListTransform.gameObject.SetActive (true);
			scrollRect.content = livesListTransform;
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});

		backButton.onClick.AddListener (() => {
			// Destroy takes effect at the end of the frame, so the callback and the tone below
			// still run.
			Destroy (gameObject);
			if (closeCallback != null) {
				closeCallback ();
			}
			AudioManager.Instance.PlayTone (ToneType.ButtonClick);
		});
	}

	/// <summary>
	/// id indexes both the shop list and the child of the matching list transform, so the tiles
	/// must be in the same order as the list. Locked items are ignored.
	/// </summary>
	public void OnShopItemClick (EquipmentType etype, int id)
	{
		AudioManager.Instance.PlayTone (ToneType.ButtonClick);

		switch (etype) {
		case EquipmentType.Gun:

			var gun = DataCenter.Instance.CurrentShop.gunList [id];

			if (DataCenter.Instance.CurrentProfile.userLevel < gun.unlockLevel) {
				return;
			}

			// Buy path: the item is unowned and has a price. With too few coins, only the coin
			// text blinks; otherwise coins are spent and saved only when the confirm dialog calls
			// back.
			if (gun.ownCount <= 0 && gun.cost > 0) {
				if (DataCenter.Instance.CurrentProfile.coin < gun.cost) {
					CoinTextShining ();
				} else {
					ShopBuyConfirmUIManager.Create (() => {
						DataCenter.Instance.CurrentProfile.coin -= gun.cost;
						DataCenter.Instance.CurrentProfile.SaveCoin ();
						coinText.text = DataCenter.Instance.CurrentProfile.coin + "";

						gun.ownCount ++;
						gun.SaveToDatabase ();

						var shopItem = gunListTransform.GetChild (id).GetComponent<ShopItemGun> ();
						shopItem.RefreshStatus ();
					});
				}
			} else {
				// Equip path, for owned or free items; tapping the item already in use does
				// nothing. The loop walks the tiles, so the list needs at least as many entries as
				// there are tiles.
				if (gun.inuse == 0) {

					var shops = DataCenter.Instance.CurrentShop.gunList;

					for (int i = 0; i < gunListTransform.childCount; i ++) {
						if (shops [i].inuse == 1) {
							shops [i].inuse = 0;
							shops [i].SaveToDatabase ();

							var shopItem = gunListTransform.GetChild (i).GetComponent<ShopItemGun> ();
							shopItem.ChangeCheckMark (false);
						}
					}

					gun.inuse = 1;
					gun.SaveToDatabase ();

					var newShopItemComponent = gunListTransform.GetChild (id).GetComponent<ShopItemGun> ();
					newShopItemComponent.ChangeCheckMark (true);

					((GunComponent)playerController.frontGunComponent).RefreshSprite ();

				}
			}



			break;
		case EquipmentType.Hat:

			var hat = DataCenter.Instance.CurrentShop.hatList [id];

			if (DataCenter.Instance.CurrentProfile.userLevel < hat.unlockLevel) {
				return;
			}

			if (hat.ownCount <= 0 && hat.cost > 0) {
				if (DataCenter.Instance.CurrentProfile.coin < hat.cost) {
					CoinTextShining ();
				} else {
					ShopBuyConfirmUIManager.Create (() => {
						DataCenter.Instance.CurrentProfile.coin -= hat.cost;
						DataCenter.Instance.CurrentProfile.SaveCoin ();
						coinText.text = DataCenter.Instance.CurrentProfile.coin + "";

						hat.ownCount ++;
						hat.SaveToDatabase ();

						var shopItem = hatListTransform.GetChild (id).GetComponent<ShopItemHat> ();
						shopItem.RefreshStatus ();
					});
				}
			} else {
				if (hat.inuse == 0) {

					var shops = DataCenter.Instance.CurrentShop.hatList;

					for (int i = 0; i < hatListTransform.childCount; i ++) {
						if (shops [i].inuse == 1) {
							shops [i].inuse = 0;
							shops [i].SaveToDatabase ();

							var shopItem = hatListTransform.GetChild (i).GetComponent<ShopItemHat> ();
							shopItem.ChangeCheckMark (false);
						}
					}

					hat.inuse = 1;
					hat.SaveToDatabase ();

					var newShopItemComponent = hatListTransform.GetChild (id).GetComponent<ShopItemHat> ();
					newShopItemComponent.ChangeCheckMark (true);

					((HatComponent)playerController.hatComponent).RefreshSprite ();
				}
			}

			break;
		// Reached from the lives tiles' purchase callback with id 0; it only redraws the lives and
		// coin counts from the profile.
		case EquipmentType.Lives:

			livesText.text = DataCenter.Instance.CurrentProfile.lives + "";

			coinText.text = DataCenter.Instance.CurrentProfile.coin + "";

			break;
		}
	}



	/// <summary>
	/// Cancels any pending step and restarts at 0, so repeated taps restart the blink instead of
	/// stacking.
	/// </summary>
	void CoinTextShining ()
	{
		shiningTime = 0;
		CancelInvoke ("TextShining");
		Invoke ("TextShining", shiningInterval);
	}

	/// <summary>
	/// Even steps hide the text and odd steps show it. Steps 0 to 7 run 0.2 s apart. Step 7 is odd,
	/// so the text ends visible, and since 7 &gt; 6 the chain stops about 1.6 s after the tap.
	/// </summary>
	void TextShining ()
	{
		if (shiningTime % 2 == 0) {
			coinText.gameObject.SetActive (false);
		} else {
			coinText.gameObject.SetActive (true);
		}

		if (shiningTime <= 6) {
			shiningTime++;
			Invoke ("TextShining", shiningInterval);
		} else {
			shiningTime = 0;
		}
	}
		

	/// <summary>
	/// Loads the prefab for the profile's playerId and raises the front arm to 75 degrees for the
	/// preview. Touch is disabled so the preview can't be played.
	/// </summary>
	private void CreateCharactor ()
	{
		var playerId = DataCenter.Instance.CurrentProfile.playerId;
		var pref = Resources.Load ("prefab/player/player" + playerId) as GameObject;
		var go = GameObject.Instantiate (pref);
		playerController = go.GetComponent<PlayerController> ();
		playerController.ShowOnSelectCharactorUI ();

		playerController.frontArmTransform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, 75f));

		go.transform.SetParent (charactorRoot);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		playerController.TouchEnable = false;
	}

	/// <summary>
	/// Zero offsets on both corners stretch the shop over its parent. Both options are stored on
	/// the instance and read later by Start and by the back button.
	/// </summary>
	public static void Create (bool showBuyLives = false, System.Action cb = null)
	{
		var pref = Resources.Load ("prefab/ui/shop_ui") as GameObject;
		var go = GameObject.Instantiate (pref);
		var script = go.GetComponent<ShopUIManager> ();
		script.transform.SetParent (GameObject.FindGameObjectWithTag ("ui_root").transform);
		script.transform.localPosition = Vector3.zero;
		script.transform.localScale = Vector3.one;
		var rt = script.GetComponent<RectTransform> ();
		rt.offsetMax = Vector2.zero;
		rt.offsetMin = Vector2.zero;
		script.showBuyLivesOnStart = showBuyLives;
		script.closeCallback = cb;
	}
}
