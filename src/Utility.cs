using UnityEngine;

/// <summary>
/// Game-wide constants and small helpers.
/// </summary>
public static class Utility
{
    // Scene names, as registered with the scene loader.
    public const string StartGameSceneName = "StartGame";
    public const string SwitchSceneName = "SwitchScene";
    public const string MainGameSceneName = "MainGame";

    // Layer ids; they equal the layer settings shipped in Resources/layers.json.
    public const int GroundLayerId = 8;
    public const int PlayerBodyLayerId = 9;
    public const int EnemyBodyLayerId = 10;
    public const int HipLayerId = 11;
    public const int BulletPlayerId = 12;
    public const int BulletEnemyId = 13;

    // Sorting layer id used for fighters shown inside UI (shop, chooser).
    public const int GunFighterInUISortingLayer = 1;

    // Camera distance to the z = 0 plane (the camera sits at z = -10).
    public const float CameraDistance = 10f;

    // Health: bars are out of BloodCount; each part's hit takes off its value.
    public const float BloodCount = 100f;
    public const float BloodHeadShoot = 50f;
    public const float BloodTrunkShoot = 35f;
    public const float BloodBigarmShoot = 20f;
    public const float BloodForearmShoot = 15f;
    public const float BloodShankShoot = 20f;

    // Coins and XP for a hit on the enemy or a bonus target.
    public const int HeadShootAward = 10;
    public const int TrunkShootAward = 6;
    public const int BigarmShootAward = 4;
    public const int ShankShootAward = 4;
    public const int BottleShootAward = 3;
    public const int KnifeShootAward = 3;
    public const int AppleShootAward = 5;
    public const int BirdShootAward = 4;

    // Enemy aim: accuracy 0..MaxAccuracyLevel; the blanks are the widest misses at accuracy 0.
    public const int MaxAccuracyLevel = 10;
    public const float MaxHeadBlank = 1f;
    public const float MaxBodyBlank = 1f;

    // Extra bone turn (degrees) when settling into the firing pose.
    public const float ManBigarmFireShift = 10f;
    public const float ManForeArmFireShift = 20f;
    public const float ManHandFireShift = 10f;
    public const float WomanBigarmFireShift = 8f;
    public const float WomanForeArmFireShift = 16f;
    public const float WomanHandFireShift = 8f;

    // Body physics materials.
    public const float HatFriction = 0.6f;
    public const float HeadFriction = 0.5f;
    public const float BodyFriction = 0.8f;
    public const float BodyBounce = 0.1f;
    public const float ShoseFriction = 1f;

    // Bullet and effect timing, seconds.
    public const float BulletWhizTime = 0.5f;
    public const float BulletRemoveTime = 3f;
    public const float BulletShellRemoveTime = 2f;
    public const float EffectLifeTime = 2f;

    public const string FIRST_PLAY = "first_play";
    public const string SoundStatusKey = "sound_status";
    public const string LeaderboardId = "high_score_board";
    public const string OnlineConfigAppKey = "duel_config_key";
    public const string DatabaseName = "game.db";

    /// <summary>
    /// Puts the object and its whole subtree on the given layer.
    /// </summary>
    public static void SetLayerId(Transform transform, int layerId)
    {
        transform.gameObject.layer = layerId;
        foreach (Transform child in transform)
        {
            SetLayerId(child, layerId);
        }
    }
}
