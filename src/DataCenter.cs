using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;

/// <summary>
/// Game data that lives across scenes: the user's profile and shop (SQLite in persistentDataPath),
/// fixed game tables, the fighters of the current duel, kept wounds and shared assets.
/// </summary>
public class DataCenter : MonoBehaviour
{
    public static DataCenter Instance;

    [HideInInspector]
    public PlayerController playerController;
    [HideInInspector]
    public PlayerController enemyController;
    [HideInInspector]
    public int enemyId;
    [HideInInspector]
    public int bgId;
    /// <summary>Restart the same duel: the next main scene reuses enemyId and bgId.</summary>
    [HideInInspector]
    public bool needContinue;

    public string[] playerName = {
        "Dusty Jack", "Rosa Cole", "Hank Barlow", "Lily Crane", "Wade Tucker", "Mae Dalton",
        "June Harper", "Silas Creed", "Nell Rawlins", "Cody Vance", "Eli Thorne", "Jesse Cutter",
        "Amos Reed", "Belle Sutton", "Ada Quill", "Roy Garrett", "Clay Whitlock"
    };
    /// <summary>User level at which each fighter (id = index) is unlocked; rising with the id.</summary>
    public int[] playerUnlockLevel = { 1, 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20 };
    /// <summary>Per user level (index; levels start at 1), the highest fighter id unlocked.</summary>
    public int[] LevelUnlockEnemy = { 2, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 11, 12, 12, 13, 13, 14, 14, 15, 15, 16 };
    /// <summary>XP at which each user level (index) starts; level 20 is the top.</summary>
    public int[] userLevelValue = {
        0, 0, 60, 150, 270, 420, 600, 820, 1080, 1380, 1720,
        2100, 2520, 2980, 3480, 4020, 4600, 5220, 5880, 6580, 7320
    };
    /// <summary>Bonus intro texts by LevelType.</summary>
    public string[] bonusLevelDetails = {
        "Your opponent throws bottles at you. Shoot them down before they hit!",
        "Your opponent throws knives at you. Shoot them down before they hit!",
        "Your opponent tosses apples into the air. Shoot as many as you can!",
        "Shoot the bottles on the swinging tree. Hitting the apple ends the round!",
        "Shoot the birds before time runs out!"
    };

    public string[] IabIdArray = { "lives_pack_1", "lives_pack_2", "lives_pack_3" };
    public int[] IabLivesCountArray = { 5, 15, 40 };
    public int[] IabCoinCountArray = { 100, 400, 1200 };
    /// <summary>Called after a paid lives purchase has been added and saved.</summary>
    public Action buyLivesCallback;

    [HideInInspector]
    public Bullet playerBulletPrefab;
    [HideInInspector]
    public Bullet enemyBulletPrefab;
    [HideInInspector]
    public BulletShell bulletShellPrefab;
    [HideInInspector]
    public Sprite knifeHalfSprite;
    [HideInInspector]
    public Sprite bloodHead1;
    [HideInInspector]
    public Sprite bloodHead2;
    [HideInInspector]
    public Sprite bloodHead3;
    [HideInInspector]
    public Sprite bloodHead4;
    [HideInInspector]
    public Sprite bloodHead5;
    [HideInInspector]
    public Sprite bloodHead6;
    [HideInInspector]
    public Sprite bloodLimb1;
    [HideInInspector]
    public Sprite bloodLimb2;
    public ToneType footStepSound = ToneType.footstep;

    // Wounds kept between rounds so a continued duel redraws them.
    public List<Wound> playerWoundList = new List<Wound>();
    public List<Wound> playerHeadWoundList = new List<Wound>();
    public List<Wound> enemyWoundList = new List<Wound>();
    public List<Wound> enemyHeadWoundList = new List<Wound>();

    private static string connectionString;
    private Profile currentProfile;
    private Shop currentShop;
    private EnemyDifficulty currentDifficulty;

    public Profile CurrentProfile
    {
        get { return currentProfile; }
    }

    public Shop CurrentShop
    {
        get { return currentShop; }
    }

    public EnemyDifficulty CurrentDifficulty
    {
        get { return currentDifficulty; }
    }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        playerBulletPrefab = Resources.Load<GameObject>("prefab/bullet/bullet_player").GetComponent<Bullet>();
        enemyBulletPrefab = Resources.Load<GameObject>("prefab/bullet/bullet_enemy").GetComponent<Bullet>();
        bulletShellPrefab = Resources.Load<GameObject>("prefab/bullet/bullet_shell").GetComponent<BulletShell>();
        knifeHalfSprite = Resources.Load<Sprite>("sprite/knife_half");
        bloodHead1 = Resources.Load<Sprite>("sprite/blood/blood_head1");
        bloodHead2 = Resources.Load<Sprite>("sprite/blood/blood_head2");
        bloodHead3 = Resources.Load<Sprite>("sprite/blood/blood_head3");
        bloodHead4 = Resources.Load<Sprite>("sprite/blood/blood_head4");
        bloodHead5 = Resources.Load<Sprite>("sprite/blood/blood_head5");
        bloodHead6 = Resources.Load<Sprite>("sprite/blood/blood_head6");
        bloodLimb1 = Resources.Load<Sprite>("sprite/blood/blood_limb1");
        bloodLimb2 = Resources.Load<Sprite>("sprite/blood/blood_limb2");

        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) => {
            Debug.Log(success ? "Play Games sign-in succeeded" : "Play Games sign-in failed");
        });
    }

    void Update()
    {
        // The back key asks before quitting; nothing else opens this dialog.
        if (Input.GetKeyDown(KeyCode.Escape) && QuitGameConfirmUIManager.Instance == null)
        {
            QuitGameConfirmUIManager.Create();
        }
    }

    /// <summary>
    /// Opens (or creates) the database, makes sure the user's rows exist and loads the profile and
    /// the shop of that user.
    /// </summary>
    public void InitUserData(string userid)
    {
        connectionString = "Data Source=" + Path.Combine(Application.persistentDataPath, Utility.DatabaseName);
        string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "data", "game.sql"));
        Execute(script, "$userid", userid);
        using (SqliteConnection connection = OpenDatabase())
        {
            currentProfile = Profile.Load(connection, userid);
            currentShop = Shop.Load(connection, userid);
        }
    }

    public EnemyDifficulty RefreshDifficulty()
    {
        currentDifficulty = new EnemyDifficulty(currentProfile.round);
        return currentDifficulty;
    }

    /// <summary>
    /// Asks the store for a lives pack; only a paid answer adds its lives and coins.
    /// </summary>
    public void BuyProduct(string iabId)
    {
        int index = Array.IndexOf(IabIdArray, iabId);
        Billing.InAppStore.Purchase(iabId, (bool paid) => {
            if (!paid)
            {
                return;
            }
            currentProfile.lives += IabLivesCountArray[index];
            currentProfile.coin += IabCoinCountArray[index];
            currentProfile.SaveLives();
            currentProfile.SaveCoin();
            if (buyLivesCallback != null)
            {
                buyLivesCallback();
            }
        });
    }

    public void ClearPlayerWounds()
    {
        playerWoundList.Clear();
        playerHeadWoundList.Clear();
    }

    public void ClearEnemyWounds()
    {
        enemyWoundList.Clear();
        enemyHeadWoundList.Clear();
    }

    public static SqliteConnection OpenDatabase()
    {
        SqliteConnection connection = new SqliteConnection(connectionString);
        connection.Open();
        return connection;
    }

    /// <summary>
    /// A command whose parameters come as name/value pairs.
    /// </summary>
    public static SqliteCommand CreateCommand(SqliteConnection connection, string sql, params object[] parameters)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < parameters.Length; i += 2)
        {
            command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
        }
        return command;
    }

    public static void Execute(string sql, params object[] parameters)
    {
        using (SqliteConnection connection = OpenDatabase())
        using (SqliteCommand command = CreateCommand(connection, sql, parameters))
        {
            command.ExecuteNonQuery();
        }
    }
}
