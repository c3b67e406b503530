/*
 * Runs one duel scene: on start it reads the profile's round to pick a normal duel or one of five
 * bonus levels, spawns the background, the player and the enemy, tree or birds, and puts them in
 * DataCenter. In a normal duel, touch input moves through a start screen, a held three-second
 * countdown and a pause screen until firing is allowed. Other components report hits by calling
 * UpdateDuelStatus, which ends the duel once, saves coin and XP, and starts a result coroutine.
 * That coroutine can show a level-up screen first and then restarts itself to show the win, lose,
 * draw or bonus result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MainGameUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no duel scene is loaded.
    /// </summary>
    public static MainGameUIManager Instance;
    /// <summary>
    /// Number of background prefabs to pick from; ids run from 1 to this value.
    /// </summary>
    public int backgroundCount;
    public Text countDownText;
    public Image playerBloodImage;
    public Image enemyBloodImage;
    public Image playerLevelImage;
    public Transform playerLevelParticle;
    public Text playerBulletCountText;
    public Text enemyBulletCountText;
    public Text coinCountText;
    public Transform leftWallTransform;
    public Transform rightWallTransform;

    private StartGameUIManager startGameUI;
    private GamePauseUIManager gamePauseUI;
    private BonusLevelStartUIManager bonusLevelStartUI;
    /// <summary>
    /// Seconds left in the countdown; a value above zero while the finger is lifted means the
    /// countdown did not finish.
    /// </summary>
    private int countDownNumber = 3;
    /// <summary>
    /// False until the countdown reaches zero in a normal duel; bonus levels set it true at
    /// creation, so Update stops reacting to touches.
    /// </summary>
    private bool allowFire;
    /// <summary>
    /// Latch that makes UpdateDuelStatus end the duel and start a result coroutine only once.
    /// </summary>
    private bool duelIsOver;
    /// <summary>
    /// Time.time when the countdown showed FIRE; DuelWin uses it for the speed score.
    /// </summary>
    private float fireTime;
    private float startFireTime;
    /// <summary>
    /// Seconds each result coroutine waits before it shows its screen.
    /// </summary>
    private float duelOverTime = 2;
    /// <summary>
    /// Width of this RectTransform, used to place the XP particle along the level bar.
    /// </summary>
    private float uiWidth;
    private LevelType levelType;
    /// <summary>
    /// Set by RefreshCoinAndXp when the profile gains a level; each result coroutine shows the
    /// level-up screen first while it is true.
    /// </summary>
    private bool levelUp;

    private Transform treeTransform;
    [HideInInspector]
    public bool appleShooted;
    [HideInInspector]
    public float throwTime = 3;
    [HideInInspector]
    public int throwCount = 6;
    /// <summary>
    /// Base tree swing angle in degrees and half-swing time in seconds;
    /// CreateShootBootleOnTreeAndUI raises the angle and shortens the time each bonus cycle.
    /// </summary>
    private float treeSwingAngle = 4;
    private float treeSwingTime = 1;
    [HideInInspector]
    public int bottleOnTreeCount = 6;
    [HideInInspector]
    public int birdCount = 6;
    /// <summary>
    /// Time limit in seconds for the bird level; ShootBirdTimeChange sets it to zero to end the
    /// level.
    /// </summary>
    private float birdShootTime = 6;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        // Clears the static reference so later callers see that no duel scene exists.
        Instance = null;
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopBgMusic();
        }
    }

    /// <summary>
    /// Set from outside this class; DuelWin compares it with fireTime for the speed score.
    /// </summary>
    public float StartFireTime
    {
        get { return startFireTime; }
        set { startFireTime = value; }
    }

    public LevelType LevelType
    {
        get { return levelType; }
    }

    void Start()
    {
        int round = DataCenter.Instance.CurrentProfile.round;
        int bonusLevelCount = 0;
        // Every tenth round is a bonus round. Round 10 gives bonusLevelCount 1 and type
        // (LevelType)0. Round 60 gives 6, type (6 - 1) % 5 = 0 again, and a difficulty step of 6 /
        // 5 = 1, so the five bonus types repeat and get harder each cycle.
        if (round != 0 && round % 10 == 0)
        {
            bonusLevelCount = round / 10;
            this.levelType = (LevelType)((bonusLevelCount - 1) % 5);
        }
        else
        {
            this.levelType = LevelType.NormalLevel;
        }

        // Read before RefreshCoinAndXp, which uses it to place the particle.
        uiWidth = GetComponent<RectTransform>().sizeDelta.x;

        // The background comes first because CreateBackground reads levelType and needContinue,
        // and needContinue is cleared below.
        CreateBackground();
        switch (this.levelType)
        {
            case LevelType.NormalLevel:
                CreateNormalLevelPlayerAndUI();
                break;
            case LevelType.ShootTheBottle:
            case LevelType.ShootTheKnife:
            case LevelType.ShootTheApple:
                CreateShootThrowPlayerAndUI(bonusLevelCount / 5);
                break;
            case LevelType.ShootTheBottleOnTree:
                CreateShootBootleOnTreeAndUI(bonusLevelCount / 5);
                break;
            case LevelType.ShootTheBird:
                CreateShootTheBirdAndUI(bonusLevelCount / 5);
                break;
        }

        RefreshCoinAndXp();
        // All shooters start with touch disabled; the countdown or the bonus start screen turns it
        // back on.
        SetPlayerFireMode(false);

        // Cleared only after the enemy and background were chosen, so a continued game reuses its
        // previous enemy and background just once.
        DataCenter.Instance.needContinue = false;
        SoundUIManager.Create();
        AudioManager.Instance.ResetBgMusic();
        AudioManager.Instance.PlayBgMusic();
        levelUp = false;
    }

    void Update()
    {
        // Touch handling applies only before firing is allowed and while no quit dialog is open.
        if (allowFire == false && QuitGameConfirmUIManager.Instance == null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Pressing down on the start or pause screen closes it and starts the countdown.
                if (startGameUI != null)
                {
                    Destroy(startGameUI.gameObject);
                    startGameUI = null;
                    CreateCountDown();
                }
                else if (gamePauseUI != null)
                {
                    Destroy(gamePauseUI.gameObject);
                    gamePauseUI = null;
                    CreateCountDown();
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (countDownNumber > 0)
                {
                    gamePauseUI = GamePauseUIManager.Create();
                    countDownNumber = 3;
                    CancelInvoke("CountDown");
                    countDownText.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the player on the left and a random unlocked enemy on the right. Both are tuned by
    /// the difficulty from RefreshDifficulty, and the start screen waits for the first touch.
    /// </summary>
    private void CreateNormalLevelPlayerAndUI()
    {
        int playerId = DataCenter.Instance.CurrentProfile.playerId;
        GameObject playerPrefab = Resources.Load("prefab/player/player" + playerId) as GameObject;
        GameObject playerGameObject = Instantiate(playerPrefab);
        PlayerController player = playerGameObject.GetComponent<PlayerController>();
        player.transform.localPosition = new Vector3(-5, -3, 0);
        player.transform.localScale = Vector3.one * 0.01f;
        player.Init(LevelType.NormalLevel, 0, 30, playerBloodImage, playerBulletCountText, playerId, 0);

        Profile profile = DataCenter.Instance.CurrentProfile;
        int userLevel = profile.userLevel;
        int enemyId;
        // Highest enemy id unlocked at the user's level; it indexes LevelUnlockEnemy, so userLevel
        // must be within that array.
        int enemyUnlockIndex = DataCenter.Instance.LevelUnlockEnemy[userLevel];
        EnemyDifficulty ed = DataCenter.Instance.RefreshDifficulty();
        // A continued game keeps the previous enemy; otherwise an enemy from 0 to enemyUnlockIndex
        // inclusive is picked, because the integer Random.Range excludes its upper bound.
        if (DataCenter.Instance.needContinue)
        {
            enemyId = DataCenter.Instance.enemyId;
        }
        else
        {
            enemyId = Random.Range(0, enemyUnlockIndex + 1);
        }
        GameObject enemyPrefab = Resources.Load("prefab/enemy/enemy" + enemyId) as GameObject;
        GameObject enemyGameObject = Instantiate(enemyPrefab);
        PlayerController enemyPlayer = enemyGameObject.GetComponent<PlayerController>();
        enemyPlayer.transform.localPosition = new Vector3(5, -3, 0);
        enemyPlayer.transform.localScale = Vector3.one * 0.01f;
        // The enemy alone gets the difficulty's draw time and accuracy; the player is set up with
        // zeros.
        enemyPlayer.Init(LevelType.NormalLevel, ed.drawGunTime, 30, enemyBloodImage, enemyBulletCountText, enemyId, ed.accuracy);
        enemyPlayer.OpponentController = player;

        DataCenter.Instance.playerController = player;
        DataCenter.Instance.enemyController = enemyPlayer;
        DataCenter.Instance.enemyId = enemyId;

        startGameUI = StartGameUIManager.Create(enemyId, profile.round, ed.ToString());
    }

    /// <summary>
    /// Sets up the bottle, knife and apple bonus levels: a throwing enemy faces the player, spaced
    /// wider apart, with harder settings for later cycles.
    /// </summary>
    private void CreateShootThrowPlayerAndUI(int roundLevel)
    {
        // Each cycle cuts 0.2 s from the 3 s throw interval, down to 0.5 s, and adds one throw.
        // For example, roundLevel 2 gives 2.6 s and 8 throws.
        throwTime -= roundLevel * 0.2f;
        if (throwTime < 0.5f)
        {
            throwTime = 0.5f;
        }
        throwCount += roundLevel;

        int playerId = DataCenter.Instance.CurrentProfile.playerId;
        GameObject playerPrefab = Resources.Load("prefab/player/player" + playerId) as GameObject;
        GameObject playerGameObject = Instantiate(playerPrefab);
        PlayerController player = playerGameObject.GetComponent<PlayerController>();
        player.transform.localPosition = new Vector3(-10, -3, 0);
        player.transform.localScale = Vector3.one * 0.01f;
        // The player is always set up as a normal-level shooter; only the enemy gets the bonus
        // level type.
        player.Init(LevelType.NormalLevel, 0, 30, playerBloodImage, playerBulletCountText, playerId, 0);

        Profile profile = DataCenter.Instance.CurrentProfile;
        int userLevel = profile.userLevel;
        int enemyUnlockIndex = DataCenter.Instance.LevelUnlockEnemy[userLevel];
        int enemyId = Random.Range(0, enemyUnlockIndex + 1);
        GameObject enemyPrefab = Resources.Load("prefab/enemy/enemy" + enemyId) as GameObject;
        GameObject enemyGameObject = Instantiate(enemyPrefab);
        PlayerController enemyPlayer = enemyGameObject.GetComponent<PlayerController>();
        enemyPlayer.transform.localPosition = new Vector3(10, -3, 0);
        enemyPlayer.transform.localScale = Vector3.one * 0.01f;
        enemyPlayer.Init(this.levelType, 0, 30, enemyBloodImage, enemyBulletCountText, enemyId, 0);
        enemyPlayer.OpponentController = player;

        DataCenter.Instance.playerController = player;
        DataCenter.Instance.enemyController = enemyPlayer;
        DataCenter.Instance.enemyId = enemyId;

        allowFire = true;

        // Walls move out to ±15 to match the wider ±10 spacing of the bonus levels.
        leftWallTransform.localPosition = new Vector3(-15, 0, 0);
        rightWallTransform.localPosition = new Vector3(15, 0, 0);

        // Firing stays disabled until the bonus start screen's callback closes it and enables
        // touch.
        this.bonusLevelStartUI = BonusLevelStartUIManager.Create(this.levelType, DataCenter.Instance.bonusLevelDetails[(int)this.levelType], () =>
        {
            Destroy(this.bonusLevelStartUI.gameObject);
            this.bonusLevelStartUI = null;
            SetPlayerFireMode(true);
        });
    }

    /// <summary>
    /// Sets up the bottle-on-tree level: a swinging tree replaces the enemy, and no enemyController
    /// is assigned here.
    /// </summary>
    private void CreateShootBootleOnTreeAndUI(int roundLevel)
    {
        // The swing grows one degree per cycle, capped at 24, and each half swing gets 0.05 s
        // faster, down to 0.3 s. For example, roundLevel 2 gives 6 degrees and 0.9 s.
        treeSwingAngle += roundLevel;
        if(treeSwingAngle > 24)
        {
            treeSwingAngle = 24;
        }
        treeSwingTime -= roundLevel * 0.05f;
        if (treeSwingTime < 0.3f)
        {
            treeSwingTime = 0.3f;
        }

        int playerId = DataCenter.Instance.CurrentProfile.playerId;
        GameObject playerPrefab = Resources.Load("prefab/player/player" + playerId) as GameObject;
        GameObject playerGameObject = Instantiate(playerPrefab);
        PlayerController player = playerGameObject.GetComponent<PlayerController>();
        player.transform.localPosition = new Vector3(-10, -3, 0);
        player.transform.localScale = Vector3.one * 0.01f;
        player.Init(LevelType.NormalLevel, 0, 30, playerBloodImage, playerBulletCountText, playerId, 0);

        GameObject treePrefab = Resources.Load("prefab/bonus/tree") as GameObject;
        GameObject treeGameObject = Instantiate(treePrefab);
        treeTransform = treeGameObject.transform;
        treeGameObject.transform.localPosition = new Vector3(10, -3, 0);
        treeGameObject.transform.localScale = Vector3.one;

        DataCenter.Instance.playerController = player;

        BonusLevelTreeSwing();

        allowFire = true;

        leftWallTransform.localPosition = new Vector3(-15, 0, 0);
        rightWallTransform.localPosition = new Vector3(15, 0, 0);

        this.bonusLevelStartUI = BonusLevelStartUIManager.Create(this.levelType, DataCenter.Instance.bonusLevelDetails[(int)this.levelType], () =>
        {
            Destroy(this.bonusLevelStartUI.gameObject);
            this.bonusLevelStartUI = null;
            SetPlayerFireMode(true);
        });
    }

    /// <summary>
    /// Rotates the tree to +angle and then to -angle, and calls itself again when both tweens
    /// finish, so it swings until the tree is destroyed.
    /// </summary>
    private void BonusLevelTreeSwing()
    {
        treeTransform.DOLocalRotate(new Vector3(0, 0, treeSwingAngle), treeSwingTime).OnComplete(() =>
        {
            treeTransform.DOLocalRotate(new Vector3(0, 0, -treeSwingAngle), treeSwingTime).OnComplete(() =>
            {
                BonusLevelTreeSwing();
            });
        });
    }

    /// <summary>
    /// Sets up the bird level: the enemy is spawned first because the birds are placed relative to
    /// its position.
    /// </summary>
    private void CreateShootTheBirdAndUI(int roundLevel)
    {
        int playerId = DataCenter.Instance.CurrentProfile.playerId;
        GameObject playerPrefab = Resources.Load("prefab/player/player" + playerId) as GameObject;
        GameObject playerGameObject = Instantiate(playerPrefab);
        PlayerController player = playerGameObject.GetComponent<PlayerController>();
        player.transform.localPosition = new Vector3(-10, -3, 0);
        player.transform.localScale = Vector3.one * 0.01f;
        player.Init(LevelType.NormalLevel, 0, 30, playerBloodImage, playerBulletCountText, playerId, 0);

        Profile profile = DataCenter.Instance.CurrentProfile;
        int userLevel = profile.userLevel;
        int enemyUnlockIndex = DataCenter.Instance.LevelUnlockEnemy[userLevel];
        int enemyId = Random.Range(0, enemyUnlockIndex + 1);
        GameObject enemyPrefab = Resources.Load("prefab/enemy/enemy" + enemyId) as GameObject;
        GameObject enemyGameObject = Instantiate(enemyPrefab);
        PlayerController enemyPlayer = enemyGameObject.GetComponent<PlayerController>();
        enemyPlayer.transform.localPosition = new Vector3(10, -3, 0);
        enemyPlayer.transform.localScale = Vector3.one * 0.01f;
        enemyPlayer.Init(this.levelType, 0, 30, enemyBloodImage, enemyBulletCountText, enemyId, 0);
        enemyPlayer.OpponentController = player;

        DataCenter.Instance.playerController = player;
        DataCenter.Instance.enemyController = enemyPlayer;

        allowFire = true;

        leftWallTransform.localPosition = new Vector3(-15, 0, 0);
        rightWallTransform.localPosition = new Vector3(15, 0, 0);

        // The birds are created now but only start flying when the start screen closes.
        List<Bird> birdList = CreateBird();

        this.bonusLevelStartUI = BonusLevelStartUIManager.Create(this.levelType, DataCenter.Instance.bonusLevelDetails[(int)this.levelType], () =>
        {
            Destroy(this.bonusLevelStartUI.gameObject);
            this.bonusLevelStartUI = null;
            SetPlayerFireMode(true);
            for(int i = 0; i < birdList.Count; i++)
            {
                birdList[i].Fly();
            }
            // Starts the time limit only after the birds start flying.
            Invoke("ShootBirdTimeChange", birdShootTime);
        });
    }

    /// <summary>
    /// Spawns birdCount birds at half scale, each up to 1 unit to the side of the enemy and 3 to 5
    /// units above it. DataCenter.enemyController must already be set.
    /// </summary>
    private List<Bird> CreateBird()
    {
        GameObject birdPrefab = Resources.Load("prefab/bonus/bird") as GameObject;
        List<Bird> birdList = new List<Bird>();
        for (int i = 0; i < birdCount; i++)
        {
            GameObject birdGameObject = Instantiate(birdPrefab);
            birdGameObject.transform.localScale = Vector3.one * 0.5f;
            birdGameObject.transform.localPosition = DataCenter.Instance.enemyController.transform.localPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(3f, 5f), 0f);
            birdList.Add(birdGameObject.GetComponent<Bird>());
        }
        return birdList;
    }

    /// <summary>
    /// Runs when the time limit expires: setting birdShootTime to zero meets the bird level's end
    /// condition in UpdateDuelStatus.
    /// </summary>
    private void ShootBirdTimeChange()
    {
        birdShootTime = 0;
        UpdateDuelStatus();
    }

    /// <summary>
    /// Chooses the background id. A continued game keeps its previous id, otherwise it is random
    /// from 1 to backgroundCount, and the bottle-on-tree level always uses 8. The id is saved back
    /// to DataCenter for a later continue.
    /// </summary>
    private void CreateBackground()
    {
        int bgId;
        if (DataCenter.Instance.needContinue)
        {
            bgId = DataCenter.Instance.bgId;
        }
        else
        {
            bgId = Random.Range(0, this.backgroundCount) + 1;
        }
        if(this.levelType == LevelType.ShootTheBottleOnTree)
        {
            bgId = 8;
        }
        GameObject bgPrefab = Resources.Load("prefab/bg/bg" + bgId) as GameObject;
        GameObject bgGameObject = Instantiate(bgPrefab);
        bgGameObject.transform.localPosition = Vector3.zero;
        bgGameObject.transform.localScale = Vector3.one;
        DataCenter.Instance.bgId = bgId;
    }

    /// <summary>
    /// Shows the current count, then resets it to 3 and schedules the first tick after one second.
    /// </summary>
    private void CreateCountDown()
    {
        countDownText.gameObject.SetActive(true);
        countDownText.text = countDownNumber.ToString();
        Invoke("CountDown", 1);
        countDownNumber = 3;
        AudioManager.Instance.PlayTone(ToneType.heartbeat);
    }

    /// <summary>
    /// Runs once a second: 3, 2, 1, then FIRE about three seconds after the start. Reaching zero
    /// enables firing for both sides, records fireTime and hides the text half a second later.
    /// </summary>
    private void CountDown()
    {
        countDownNumber--;
        if (countDownNumber <= 0)
        {
            countDownText.text = "FIRE";
            allowFire = true;
            SetPlayerFireMode(true);
            Invoke("HideCountDown", 0.5f);
            fireTime = Time.time;
        }
        else
        {
            countDownText.text = countDownNumber + "";
            Invoke("CountDown", 1);
        }
        AudioManager.Instance.PlayTone(ToneType.heartbeat);
    }

    private void HideCountDown()
    {
        countDownText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns touch input on or off for both controllers, skipping any that is null.
    /// </summary>
    public void SetPlayerFireMode(bool canFire)
    {
        if (DataCenter.Instance.playerController != null)
            DataCenter.Instance.playerController.TouchEnable = canFire;
        if (DataCenter.Instance.enemyController != null)
            DataCenter.Instance.enemyController.TouchEnable = canFire;
    }

    /// <summary>
    /// Fills the level bar with the share of XP earned within the current level. For example, level
    /// XP 100, next 200 and current 150 give a fill of 0.5 and a particle at x = 0, the bar's
    /// centre. At the last level the next threshold is float.MaxValue, so the fill stays near zero.
    /// </summary>
    public void RefreshCoinAndXp()
    {
        Profile profile = DataCenter.Instance.CurrentProfile;
        int[] userLevelValue = DataCenter.Instance.userLevelValue;
        float currentXp = profile.currentXp;
        float currentLevelXp = userLevelValue[profile.userLevel];
        float nextLevelXp = float.MaxValue;
        if (profile.userLevel + 1 < userLevelValue.Length)
        {
            nextLevelXp = userLevelValue[profile.userLevel + 1];
        }
        playerLevelImage.fillAmount = (currentXp - currentLevelXp) / (nextLevelXp - currentLevelXp);
        float x = uiWidth * (playerLevelImage.fillAmount - 0.5f);
        playerLevelParticle.localPosition = new Vector3(x, 0, 0);
        // Raises the level by at most one per call, saves it, and flags levelUp for the result
        // coroutines.
        if (currentXp >= nextLevelXp)
        {
            profile.userLevel++;
            profile.SaveUserLevelAndXp();
            levelUp = true;
        }
        coinCountText.text = profile.coin + "";
    }

    /// <summary>
    /// Called whenever the duel state may have changed. It reads both sides' health, bullets and
    /// guns, with defaults when a controller is null, checks the end rule for the current level
    /// type, and ends the duel at most once.
    /// </summary>
    public void UpdateDuelStatus()
    {
        if (duelIsOver)
        {
            return;
        }

        PlayerController enemyPlayer = DataCenter.Instance.enemyController;
        PlayerController myPlayer = DataCenter.Instance.playerController;
        float enemyHp = 0;
        float myHp = 0;
        bool enemyHaveGun = true;
        bool playerHaveGun = true;
        int enemyBullet = 0;
        int playerBullet = 0;
        if (enemyPlayer != null)
        {
            enemyHp = enemyPlayer.BloodCount;
            enemyBullet = enemyPlayer.frontArmController.BulletCount;
            enemyHaveGun = enemyPlayer.frontArmController.HaveGun;
        }
        if (myPlayer != null)
        {
            myHp = myPlayer.BloodCount;
            playerBullet = myPlayer.frontArmController.BulletCount;
            playerHaveGun = myPlayer.frontArmController.HaveGun;
        }

        if (levelType == LevelType.NormalLevel)
        {
            // A normal duel ends when either side's health reaches zero; both at zero counts as a
            // draw.
            if (myHp <= 0 || enemyHp <= 0)
            {
                duelIsOver = true;
                if (myHp <= 0 && enemyHp <= 0)
                {
                    StartCoroutine(DuelDraw());
                }
                else if (myHp > 0 && enemyHp <= 0)
                {
                    StartCoroutine(DuelWin());
                }
                else if (myHp <= 0 && enemyHp > 0)
                {
                    StartCoroutine(DuelLose());
                }
            }

            if (duelIsOver == false)
            {
                // With both sides alive, the duel is also a draw once neither side has bullets or
                // a gun.
                if (playerBullet <= 0 || !playerHaveGun)
                {
                    if (enemyBullet <= 0 || !enemyHaveGun)
                    {
                        duelIsOver = true;
                        StartCoroutine(DuelDraw());
                    }
                }
            }
        }
        else if (levelType == LevelType.ShootTheBottle || levelType == LevelType.ShootTheKnife ||
            levelType == LevelType.ShootTheApple)
        {
            // The throw levels end when the player dies, the enemy runs out of throws, the player
            // runs out of bullets or gun, or the enemy's health falls below full, meaning it was
            // hit.
            if (myHp <= 0 || enemyPlayer.backArmController.ThrowCount <= 0 || playerBullet <= 0 ||
                !playerHaveGun || enemyHp < Utility.BloodCount)
            {
                duelIsOver = true;
                StartCoroutine(Bonus1Win());
            }
        }
        else if (levelType == LevelType.ShootTheBottleOnTree)
        {
            // The tree level ends when the apple is hit, the player runs out of bullets, or every
            // bottle on the tree is hit.
            if (appleShooted || playerBullet <= 0 || bottleOnTreeCount <= 0)
            {
                duelIsOver = true;
                StartCoroutine(Bonus1Win());
            }
        }
        else if (levelType == LevelType.ShootTheBird)
        {
            // The bird level ends when every bird is down or the time limit has expired.
            if (birdCount <= 0 || birdShootTime <= 0)
            {
                duelIsOver = true;
                StartCoroutine(Bonus1Win());
            }
        }

        // Coin and XP are saved once, when the duel ends.
        if (duelIsOver)
        {
            DataCenter.Instance.CurrentProfile.SaveCoinAndXp();
        }
    }

    /// <summary>
    /// With a pending level-up, waits, shows the level-up screen, and restarts itself from its
    /// callback with levelUp cleared, so the draw screen follows. DuelWin, DuelLose and Bonus1Win
    /// work the same way.
    /// </summary>
    private IEnumerator DuelDraw()
    {
        if (levelUp)
        {
            yield return new WaitForSeconds(duelOverTime);
            AudioManager.Instance.PlayTone(ToneType.levelup);
            GameLevelUpUIManager.Create(() =>
            {
                levelUp = false;
                StartCoroutine(DuelDraw());
            });
        }
        else
        {
            yield return new WaitForSeconds(duelOverTime);
            GameDrawUIManager.Create();
            AudioManager.Instance.PlayTone(ToneType.uishow);
        }
    }

    private IEnumerator DuelWin()
    {
        if (levelUp)
        {
            yield return new WaitForSeconds(duelOverTime);
            AudioManager.Instance.PlayTone(ToneType.levelup);
            GameLevelUpUIManager.Create(() =>
            {
                levelUp = false;
                StartCoroutine(DuelWin());
            });
        }
        else
        {
            yield return new WaitForSeconds(duelOverTime);
            PlayerController player = DataCenter.Instance.playerController;
            float bulletHitedCount = player.BulletHitedCount;
            float bulletTotalCount = player.frontArmController.BulletTotalCount;
            // Accuracy is the hit ratio times 10, so 3 hits in 5 shots gives 6.
            float accuracy = bulletHitedCount / bulletTotalCount * 10;
            // Firing within one second of FIRE earns speed points. For example, startFireTime 0.4
            // s after fireTime gives 0.6 and 6 points; 1 s or more gives 0.
            float detalTime = 1 - (startFireTime - fireTime);
            float speedScore = 0;
            if (detalTime > 0)
            {
                speedScore = detalTime * 10;
            }
            // Full health scores 10.
            float bloodScore = player.BloodCount / Utility.BloodCount * 10;

            GameWinUIManager.Create(Mathf.CeilToInt(accuracy), Mathf.CeilToInt(speedScore), Mathf.CeilToInt(bloodScore));
            // A win clears only the enemy's wounds; a loss also clears the player's.
            DataCenter.Instance.ClearEnemyWounds();
            AdsManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);
            AudioManager.Instance.PlayTone(ToneType.uishow);
        }
    }

    private IEnumerator DuelLose()
    {
        if (levelUp)
        {
            yield return new WaitForSeconds(duelOverTime);
            AudioManager.Instance.PlayTone(ToneType.levelup);
            GameLevelUpUIManager.Create(() =>
            {
                levelUp = false;
                StartCoroutine(DuelLose());
            });
        }
        else
        {
            yield return new WaitForSeconds(duelOverTime);
            GameLoseUIManager.Create();
            DataCenter.Instance.ClearPlayerWounds();
            DataCenter.Instance.ClearEnemyWounds();
            AdsManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);
            AudioManager.Instance.PlayTone(ToneType.uishow);
        }
    }

    private IEnumerator Bonus1Win()
    {
        if (levelUp)
        {
            yield return new WaitForSeconds(duelOverTime);
            AudioManager.Instance.PlayTone(ToneType.levelup);
            GameLevelUpUIManager.Create(() =>
            {
                levelUp = false;
                StartCoroutine(Bonus1Win());
            });
        }
        else
        {
            yield return new WaitForSeconds(duelOverTime);
            PlayerController player = DataCenter.Instance.playerController;
            // Each bottle hit is worth 5 points, and health adds up to 10.
            int bottleShootScore = player.BulletShootBottleCount * 5;
            float bloodScore = player.BloodCount / Utility.BloodCount * 10;

            GameWinUIManager.CreateBonus1Complete(bottleShootScore, Mathf.CeilToInt(bloodScore));
            DataCenter.Instance.ClearEnemyWounds();
            AdsManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);
            AudioManager.Instance.PlayTone(ToneType.uishow);
        }
    }
}
