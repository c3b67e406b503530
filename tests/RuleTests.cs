/*
 * Checks the game's rules case by case, grouped as bonus rounds and difficulty, countdown and
 * outcome, wounds, XP and levels, result scoring, shop, store and ads, and data kept across a
 * restart. Most tests play through the host as JobTests does. ShootPart instead builds a bullet
 * from the attacker's prefab, gives it a unit direction and hands it with a named body part to
 * Game.Reach, so wound choices can be pinned to exact angles. Count tallies exact matches in the
 * host's report log, which the ad tests read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, related cases grouped.</summary>
public class RuleTests : GameTests
{
    /// <summary>A bullet reaching the part while travelling along (dx, dy), as the physics would report it.</summary>
    void ShootPart(PlayerController target, string part, float dx, float dy)
    {
        // A bullet aimed at the enemy comes from the player's prefab, and one aimed at the player
        // from the enemy's, so the hit counts as coming from the other fighter.
        Bullet bullet = Object.Instantiate(target == Enemy ? DataCenter.Instance.playerBulletPrefab : DataCenter.Instance.enemyBulletPrefab);
        // Inactive children are searched too. The first Transform whose name equals the part is
        // used, and First throws if none does.
        Transform t = target.GetComponentsInChildren<Transform>(true).First(x => x.name == part);
        // Only the direction is kept: (1, -1) becomes about (0.707, -0.707).
        bullet.velocityBase = new Vector3(dx, dy, 0).normalized;
        Game.Reach(bullet, t.gameObject);
    }

    /// <summary>
    /// Exact matches only, so a report with extra text is not counted.
    /// </summary>
    int Count(string report) => EngineHost.Reports.Count(r => r == report);

    // ---- bonus rounds and difficulty ----

    [Theory]
    [InlineData(0, LevelType.NormalLevel)]
    [InlineData(15, LevelType.NormalLevel)]
    [InlineData(10, LevelType.ShootTheBottle)]
    [InlineData(20, LevelType.ShootTheKnife)]
    [InlineData(30, LevelType.ShootTheApple)]
    [InlineData(40, LevelType.ShootTheBottleOnTree)]
    [InlineData(50, LevelType.ShootTheBird)]
    [InlineData(60, LevelType.ShootTheBottle)]
    public void Every_tenth_round_is_a_bonus_round_cycling_through_five_types(int round, LevelType type)
    {
        Start();
        EnterMainGame(round);
        // Rounds 10, 20, 30, 40 and 50 go through five bonus types, and 60 starts again at
        // bottles, while rounds 0 and 15 stay normal duels.
        Assert.Equal(type, MainGameUIManager.Instance.LevelType);
        // The bonus intro screen exists exactly when the round is a bonus round.
        Assert.Equal(type == LevelType.NormalLevel, Find<BonusLevelStartUIManager>() == null);
    }

    [Fact]
    public void Later_rounds_are_harder()
    {
        Start();
        EnterMainGame(60);
        // At round 60 the bottle round uses throwTime 2.8 and throwCount 7.
        Assert.Equal(2.8f, MainGameUIManager.Instance.throwTime, 3);
        Assert.Equal(7, MainGameUIManager.Instance.throwCount);
        Profile.round = 0;
        // RefreshDifficulty is called straight after setting Profile.round, so round 0 and round
        // 35 are compared without playing. The later one draws faster, aims better and has a
        // higher gun id, and its text form differs.
        EnemyDifficulty first = DataCenter.Instance.RefreshDifficulty();
        Profile.round = 35;
        EnemyDifficulty later = DataCenter.Instance.RefreshDifficulty();
        Assert.True(later.drawGunTime < first.drawGunTime && later.accuracy > first.accuracy && later.gunId > first.gunId);
        Assert.NotEqual(first.ToString(), later.ToString());
    }

    [Fact]
    public void Knife_round_knives_stick_in_the_ground_or_break_when_shot()
    {
        Start();
        EnterMainGame(20);
        // The ground command lands the thrown knife: it turns kinematic and stays at local y
        // -2.64.
        Run("click startButton", "wait 0.7", "ground");
        Knife stuck = Find<Knife>();
        Assert.True(stuck.rigidBody.isKinematic);
        Assert.Equal(-2.64f, stuck.transform.localPosition.y, 3);
        Run("wait 3");
        Fire();
        Run("shoot knife");
        // Shooting a knife raises BulletShootBottleCount, the counter the bottle round uses too,
        // and pays KnifeShootAward over the starting 50.
        Assert.Equal(1, Player.BulletShootBottleCount);
        Assert.Equal(50 + Utility.KnifeShootAward, Profile.coin);
    }

    [Fact]
    public void Knife_round_knife_hits_stick_a_knife_in_the_wound()
    {
        Start();
        EnterMainGame(20);
        // A knife hitting the player's trunk costs BloodTrunkShoot and leaves the half-knife
        // sprite on the body.
        Run("click startButton", "wait 0.7", "hit player trunk");
        Assert.Equal(Utility.BloodCount - Utility.BloodTrunkShoot, Player.BloodCount);
        Assert.Contains(Player.GetComponentsInChildren<SpriteRenderer>(), r => r.sprite == DataCenter.Instance.knifeHalfSprite);
    }

    [Fact]
    public void Apple_round_shooting_the_tossed_apple_pays_and_ends_the_round_when_throws_run_out()
    {
        Start();
        EnterMainGame(30);
        Run("click startButton", "wait 0.2");
        // The tossed apple's velocity has no x part, so it only rises and falls.
        Assert.Equal(new Vector2(0, Find<Apple>().rigidBody.velocity.y), Find<Apple>().rigidBody.velocity);
        Fire();
        Run("shoot apple");
        Assert.Null(Find<Apple>());
        Assert.Equal(50 + Utility.AppleShootAward, Profile.coin);
        // 16 s more lets the throws run out; grounding the last apple ends the round, and 2.1 s
        // later the bonus result shows.
        Run("wait 16", "ground", "wait 2.1");
        Assert.Equal("bonus1_complete", Find<GameWinUIManager>().name);
    }

    [Fact]
    public void Tree_round_ends_when_the_apple_on_the_tree_is_shot()
    {
        Start();
        EnterMainGame(40);
        Run("click startButton");
        Transform tree = Find<Apple>().transform.parent;
        Run("wait 0.5");
        // Half a second after the start the tree's z rotation is off zero by more than the
        // one-decimal precision.
        Assert.NotEqual(0f, tree.localRotation.eulerAngles.z, 1);
        Fire();
        Run("shoot bottle");
        // One bottle shot from the tree leaves bottleOnTreeCount at 5. Shooting the apple then
        // ends the round with bottles still on the tree.
        Assert.Equal(5, MainGameUIManager.Instance.bottleOnTreeCount);
        Fire();
        Run("shoot apple", "wait 2.1");
        Assert.True(MainGameUIManager.Instance.appleShooted);
        Assert.NotNull(Find<GameWinUIManager>());
    }

    [Fact]
    public void Bird_round_counts_each_bird_shot_and_ends_when_time_runs_out()
    {
        Start();
        EnterMainGame(50);
        Run("click startButton", "wait 1");
        Bird bird = Find<Bird>();
        Fire();
        Run("shoot bird");
        Fire();
        Run("shoot bird");
        // Two birds shot leave birdCount at 4 and pay 2 × BirdShootAward over 50, and the first
        // bird plays bird_died. The round goes on until its time is up: no result yet, but one 6 s
        // later.
        Assert.Equal(4, MainGameUIManager.Instance.birdCount);
        Assert.Equal(50 + 2 * Utility.BirdShootAward, Profile.coin);
        Assert.Equal("bird_died", bird.GetComponent<Animator>().currentState);
        Assert.Null(Find<GameWinUIManager>());
        Run("wait 6");
        Assert.NotNull(Find<GameWinUIManager>());
    }

    [Fact]
    public void Tree_round_with_a_level_up_goes_on_to_the_bonus_result_and_the_next_round()
    {
        Start();
        Profile.currentXp = DataCenter.Instance.userLevelValue[2] - 1;
        EnterMainGame(40);
        Run("click startButton");
        Fire();
        Run("shoot bottle");
        Fire();
        // Continue closes the level-up screen; the bonus result follows and round 41 is saved, as
        // reading user 1 back shows.
        Run("shoot apple", "wait 2.1", "click continueButton", "wait 2.1");
        Assert.Equal("bonus1_complete", Find<GameWinUIManager>().name);
        DataCenter.Instance.InitUserData("1");
        Assert.Equal(41, Profile.round);
    }

    // ---- countdown and the duel's outcome ----

    [Fact]
    public void After_fire_lifting_the_finger_no_longer_pauses()
    {
        Start();
        StartDuel();
        // Once FIRE has passed, a press and release no longer opens the pause screen.
        Run("press 900 400", "release", "wait 0.1");
        Assert.Null(Find<GamePauseUIManager>());
    }

    [Fact]
    public void A_gun_shot_out_of_the_players_hand_ends_in_a_draw_once_the_enemy_runs_dry()
    {
        Start();
        StartDuel();
        // Losing the gun alone does not end the duel; the draw screen comes only 8 s later and
        // covers both fighters (UiCovered).
        Run("wait 2", "hit player front_gun");
        Assert.False(Player.frontArmController.HaveGun);
        Assert.Null(Find<GameDrawUIManager>());
        Run("wait 8");
        Assert.NotNull(Find<GameDrawUIManager>());
        Assert.True(Player.UiCovered && Enemy.UiCovered);
    }

    [Fact]
    public void A_press_with_an_empty_gun_plays_the_empty_gun_tone_once()
    {
        Start();
        StartDuel();
        Run("sounds");
        // Six shots empty the gun. One press with two drags and a release must then play the
        // no-ammo tone once, not once per drag.
        for (int i = 0; i < 6; i++) Fire();
        Assert.Equal(0, Player.frontArmController.BulletCount);
        Run("press 897 283", "drag 897 300", "drag 897 320", "release");
        Assert.Single(EngineHost.Sounds, "sound/noammo");
    }

    // ---- wounds, health, death ----

    [Theory]
    [InlineData("enemy", 1, 0, 2)]
    [InlineData("enemy", 1, 1, 1)]
    [InlineData("enemy", -1, 0, 3)]
    [InlineData("player", -1, 1, 1)]
    [InlineData("player", -1, 0, 2)]
    [InlineData("player", 1, 0, 3)]
    public void First_head_wound_depends_on_the_side_hit(string side, float dx, float dy, int level)
    {
        Start();
        StartDuel();
        // The level depends on the direction as seen from the target's side. A level shot the way
        // the attacker faces (+x at the enemy, -x at the player) gives 2, the same with an upward
        // part gives 1, and a level shot the other way gives 3.
        ShootPart(side == "enemy" ? Enemy : Player, "head", dx, dy);
        var wounds = side == "enemy" ? DataCenter.Instance.enemyHeadWoundList : DataCenter.Instance.playerHeadWoundList;
        Assert.Equal(level, wounds[0].woundLevel);
    }

    [Fact]
    public void Shots_from_the_front_wound_the_front_and_start_the_head_at_its_first_stages()
    {
        Start();
        StartDuel();
        Fire();
        Run("hit enemy trunk");
        Fire();
        Run("hit enemy head", "wait 1", "hit player trunk");
        // Trunk hits from the front land in the first two slots, 0 or 1, for both fighters. A
        // played head hit starts at level 2, as the level shot in the theory above does.
        Assert.InRange(DataCenter.Instance.enemyWoundList.Single().woundLevel, 0, 1);
        Assert.InRange(DataCenter.Instance.playerWoundList.Single().woundLevel, 0, 1);
        Assert.Equal(2, DataCenter.Instance.enemyHeadWoundList[0].woundLevel);
    }

    [Fact]
    public void Head_wounds_worsen_only_once_the_fighter_is_dead()
    {
        Start();
        StartDuel();
        // Trace with (1, 1) shots: the first gives level 1 and the enemy lives; the second kills
        // and jumps the wound to 4; a shot at the corpse raises it to 6 and shows the head4
        // sprite.
        ShootPart(Enemy, "head", 1, 1);
        Assert.False(Enemy.IsDead);
        Assert.Equal(1, DataCenter.Instance.enemyHeadWoundList[0].woundLevel);
        ShootPart(Enemy, "head", 1, 1);
        Assert.True(Enemy.IsDead);
        Assert.Equal(4, DataCenter.Instance.enemyHeadWoundList[0].woundLevel);
        ShootPart(Enemy, "head", 1, 1);
        Assert.Equal(6, DataCenter.Instance.enemyHeadWoundList[0].woundLevel);
        Assert.Equal(Enemy.headComponent.GetComponent<HeadComponent>().head4, Enemy.headComponent.SpriteRenderer.sprite);
    }

    [Theory]
    [InlineData("enemy", "trunk", 1, -1, 0)]
    [InlineData("player", "trunk", 1, -1, 2)]
    [InlineData("enemy", "trunk", -1, 1, 3)]
    [InlineData("enemy", "front_bigarm", 1, 1, 1)]
    [InlineData("player", "front_shank", -1, -1, 0)]
    [InlineData("enemy", "front_forearm", -1, 0, 1)]
    public void Limb_and_trunk_wounds_are_chosen_by_hit_angle_and_side(string side, string part, float dx, float dy, int slot)
    {
        Start();
        StartDuel();
        // The wound records the part that was hit by name. The same (1, -1) trunk shot fills slot
        // 0 on the enemy but slot 2 on the player, because the angle is read against the target's
        // side.
        ShootPart(side == "enemy" ? Enemy : Player, part, dx, dy);
        var wound = (side == "enemy" ? DataCenter.Instance.enemyWoundList : DataCenter.Instance.playerWoundList).Single();
        Assert.Equal(part, wound.bodyType.ToString());
        Assert.Equal(slot, wound.woundLevel);
    }

    [Fact]
    public void Wounds_of_a_restarted_duel_are_drawn_again()
    {
        Start();
        StartDuel();
        ShootPart(Enemy, "trunk", 1, -1);
        // Wound marks are children of the body object. After reloading with needContinue set, the
        // enemy's body has as many children as before.
        int marks = Enemy.bodyComponent.transform.childCount;
        Run("wait 0.5");
        Find<MainGameUIManager>().SetPlayerFireMode(false);
        DataCenter.Instance.needContinue = true;
        SceneLoader.Instance.LoadMainGameScene();
        Run("wait 2");
        Assert.Equal(marks, Enemy.bodyComponent.transform.childCount);
    }

    [Fact]
    public void Hits_on_the_player_cost_health_but_pay_nothing_and_spoil_the_winners_gesture()
    {
        Start();
        StartDuel();
        // A hit on the player costs BloodForearmShoot but pays nothing (coins stay 50) and sets no
        // head-shot flag.
        Run("wait 2", "hit player front_forearm");
        Assert.Equal(Utility.BloodCount - Utility.BloodForearmShoot, Player.BloodCount);
        Assert.Equal(50, Profile.coin);
        Assert.False(Player.achieveHeadShot);
        KillEnemy();
        Run("wait 1");
        Assert.True(Enemy.IsDead);
        // After the kill the player can no longer fire, and the front arm's animator state is
        // empty, so no winner's gesture plays.
        Assert.False(Player.frontArmController.AllowFire);
        Assert.Equal("", Player.frontArmController.animator.currentState);
    }

    // ---- coins, XP, levels ----

    [Fact]
    public void Xp_past_several_thresholds_raises_one_level_per_award()
    {
        Start();
        // XP is put at level 5's threshold while the level is 1. When the duel starts the level is
        // only 2, and one award makes it 3, one level per award. XP and the coin text both rise by
        // BigarmShootAward, and reading user 1 back keeps level 3.
        Profile.currentXp = DataCenter.Instance.userLevelValue[5];
        StartDuel();
        Assert.Equal(2, Profile.userLevel);
        Fire();
        Run("hit enemy front_bigarm");
        Assert.Equal(3, Profile.userLevel);
        Assert.Equal(DataCenter.Instance.userLevelValue[5] + Utility.BigarmShootAward, Profile.currentXp);
        Assert.Equal((50 + Utility.BigarmShootAward).ToString(), MainGameUIManager.Instance.coinCountText.text);
        DataCenter.Instance.InitUserData("1");
        Assert.Equal(3, Profile.userLevel);
    }

    [Fact]
    public void A_killing_shot_that_crosses_a_level_shows_the_level_up_first_and_saves_what_is_shown()
    {
        Start();
        // XP starts at level 2's threshold minus two head awards plus 5, so after both head hits
        // it stands 5 past that threshold.
        Profile.currentXp = DataCenter.Instance.userLevelValue[2] - 2 * Utility.HeadShootAward + 5;
        StartDuel();
        KillEnemy();
        Run("wait 2.1");
        Assert.NotNull(Find<GameLevelUpUIManager>());
        Assert.Null(Find<GameWinUIManager>());
        // What the level-up screen shows is already saved: reading user 1 back gives the same
        // coins and XP, and level 2.
        string coins = MainGameUIManager.Instance.coinCountText.text;
        int xp = Profile.currentXp;
        DataCenter.Instance.InitUserData("1");
        Assert.Equal(coins, Profile.coin.ToString());
        Assert.Equal(xp, Profile.currentXp);
        Assert.Equal(2, Profile.userLevel);
        Run("click continueButton", "wait 2.1");
        Assert.NotNull(Find<GameWinUIManager>());
    }

    [Fact]
    public void A_level_that_unlocks_a_gun_and_no_opponent_announces_the_gun()
    {
        Start();
        // Going from level 10 to 11 unlocks no opponent, so the first unlock line names GUN 8.
        Profile.userLevel = 10;
        Profile.currentXp = DataCenter.Instance.userLevelValue[11] - 1;
        StartDuel();
        KillEnemy();
        Run("wait 2.1");
        Assert.Equal("GUN 8", TextOf("unlock1Text"));
    }

    // ---- result scoring ----

    [Fact]
    public void Win_scores_accuracy_speed_and_life_into_the_running_total()
    {
        Start();
        Profile.currentScore = 7;
        StartDuel();
        Fire();
        Fire();
        Run("hit enemy head");
        Fire();
        Run("hit enemy head", "wait 2.1");
        var win = Find<GameWinUIManager>();
        // Three shots, two on the head: accuracy reads 4 and life 10, as the player took no hit.
        // The total adds accuracy, speed and life to the starting 7, for example 7 + 4 + 9 + 10 =
        // 30 when speed is 9.
        Assert.Equal("4", win.accuracyText.text);
        Assert.Equal("10", win.lifeText.text);
        int speed = int.Parse(win.speedText.text);
        Assert.InRange(speed, 7, 10);
        Assert.Equal(7 + 4 + speed + 10, Profile.currentScore);
    }

    [Fact]
    public void Lose_keeps_the_high_score_and_continue_costs_a_life_to_restore_the_run()
    {
        Start();
        Profile.round = 4;
        Profile.currentScore = 90;
        Profile.highScore = 50;
        Run("click playButton", "wait 2");
        Countdown();
        LoseDuel();
        // Losing at score 90 raises the high score from 50 to 90, and the log line shows the
        // leaderboard update was reported.
        Assert.Equal(90, Profile.highScore);
        Assert.Equal("90", TextOf("finalScoreText"));
        Assert.Contains("log: Update Score Success", EngineHost.Reports);
        // buyLivesButton1 opens the shop on its lives list; back returns to the lose screen, whose
        // round is already reset to 0.
        Run("click buyLivesButton1", "wait 0.1");
        Assert.True(Find<ShopUIManager>().livesListTransform.gameObject.activeSelf);
        Run("click backButton");
        Assert.Equal(0, Profile.round);
        Run("click watchVideoButton");
        // A watched video adds a life, 3 to 4. Continue then spends one (back to 3) and restores
        // round 4 and score 90 in the main scene.
        Assert.Equal(4, Profile.lives);
        Assert.Equal("x4", TextOf("livesCountText"));
        Run("click continueButton", "wait 2");
        Assert.Equal(3, Profile.lives);
        Assert.Equal(4, Profile.round);
        Assert.Equal(90, Profile.currentScore);
        Assert.Equal(Utility.MainGameSceneName, EngineHost.ActiveScene);
    }

    [Fact]
    public void Continue_without_lives_does_nothing()
    {
        Start();
        Profile.lives = 0;
        Profile.currentScore = 30;
        StartDuel();
        LoseDuel();
        Run("click continueButton", "wait 2");
        // With no lives, continue leaves the lose screen up, and the score stays reset at 0.
        Assert.NotNull(Find<GameLoseUIManager>());
        Assert.Equal(0, Profile.currentScore);
    }

    [Theory]
    [InlineData(1, 8, "FREE COIN!", false)]
    [InlineData(2, 24, "WATCH VEDIO FOR FREE CION!", true)]
    public void Gift_box_after_a_headshot_gives_small_amounts_free_and_larger_ones_after_an_ad(int seed, int coins, string title, bool ad)
    {
        Start();
        StartDuel();
        KillEnemy();
        Run("wait 2.1");
        int before = Profile.coin;
        // Seeding comes after the duel, so rolls made during play cannot move the gift roll. Seed
        // 1 gives 8 coins free; seed 2 gives 24 after a rewarded video. Either way the gift box
        // hides.
        Random.InitState(seed);
        Run("click giftBoxButton", "wait 0.1");
        Assert.Equal(title, TextOf("titleText"));
        Run("click okButton");
        Assert.Equal(before + coins, Profile.coin);
        Assert.Equal(ad, EngineHost.Reports.Contains("ad: rewarded video watched"));
        Assert.False(Find<GameWinUIManager>().giftBoxRoot.activeSelf);
    }

    // ---- shop ----

    [Fact]
    public void Shop_refuses_locked_items_and_blinks_the_coins_when_short()
    {
        Start();
        Run("click shopButton", "wait 0.1", "click gun2");
        // gun2 needs LV 3, so at level 1 its click opens nothing.
        Assert.Null(Find<ShopBuyConfirmUIManager>());
        Assert.Equal("LV 3", Find<ShopUIManager>().gunListTransform.GetChild(2).GetComponent<ShopItemGun>().levelText.text);
        Profile.userLevel = 2;
        Run("click hatButton", "click hat1");
        Assert.Null(Find<ShopBuyConfirmUIManager>());
        // Short of coins, hat1 opens nothing either; the coin text blinks instead: hidden at 0.25
        // s, shown again by 1.85 s.
        Run("wait 0.25");
        Assert.False(Find<ShopUIManager>().coinText.gameObject.activeSelf);
        Run("wait 1.6");
        Assert.True(Find<ShopUIManager>().coinText.gameObject.activeSelf);
    }

    [Fact]
    public void Shop_cancel_keeps_the_coins_and_a_bought_hat_is_the_only_one_worn_with_one_click_a_tap()
    {
        Start();
        Profile.userLevel = 2;
        Profile.coin = 200;
        Run("click shopButton", "wait 0.1", "click hatButton", "click hat1", "wait 0.1", "click cancelButton");
        // Cancel leaves the 200 coins untouched.
        Assert.Equal(200, Profile.coin);
        Run("click hat1", "wait 0.1", "click okButton", "sounds", "click hat1");
        Assert.Single(EngineHost.Sounds, "sound/ButtonClick");
        Assert.Equal(1, DataCenter.Instance.CurrentShop.hatList[1].inuse);
        // After buying, one more tap equips hat1 with exactly one click sound, and no other hat
        // stays in use.
        Assert.Single(DataCenter.Instance.CurrentShop.hatList, h => h.inuse == 1);
    }

    // ---- store, ads, online settings ----

    [Fact]
    public void Lives_packs_are_granted_only_on_a_paid_answer()
    {
        Start();
        Run("click shopButton", "wait 0.1", "click livesButton", "wait 0.1", "click lives1");
        // An unpaid answer leaves the 3 starting lives.
        Assert.Equal(3, Profile.lives);
        Billing.InAppStore.AnswerPaidForTest(true);
        Run("click lives1");
        Assert.Equal(3 + DataCenter.Instance.IabLivesCountArray[1], Profile.lives);
        Assert.Equal(50 + DataCenter.Instance.IabCoinCountArray[1], Profile.coin);
        Assert.Equal(Profile.lives.ToString(), Find<ShopUIManager>().livesText.text);
        DataCenter.Instance.InitUserData("1");
        // The saved value read back is 18: the 3 starting lives plus the pack's lives.
        Assert.Equal(18, Profile.lives);
    }

    [Fact]
    public void Interstitials_follow_the_online_settings()
    {
        Start();
        for (int i = 0; i < 6; i++) AdsManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);
        // With MiddleAds at 3, six GameMiddle requests show two interstitials.
        Assert.Equal(2, Count("ad: interstitial GameMiddle"));
        OnlineConfig.Instance.MiddleAdsProp = 0;
        for (int i = 0; i < 3; i++) AdsManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);
        OnlineConfig.Instance.EndAds = 0;
        AdsManager.Instance.RequestInterstitial(AdsPosition.GameEnd);
        // MiddleAdsProp 0 stops further GameMiddle shows, and EndAds 0 stops GameEnd entirely.
        Assert.Equal(2, Count("ad: interstitial GameMiddle"));
        Assert.Equal(0, Count("ad: interstitial GameEnd"));
    }

    [Fact]
    public void Online_settings_fall_back_to_the_defaults_when_the_server_fails()
    {
        // A server started and then stopped gives a URL that answers nothing, so the defaults 2
        // and 4 apply.
        var down = OnlineConfigServer.ConfigServer.Start();
        down.Stop();
        Start(configUrl: down.Url);
        Assert.Equal(2, OnlineConfig.Instance.MiddleAds);
        Assert.Equal(4, OnlineConfig.Instance.EndAds);
        // An unknown path on the live server also leaves MiddleAds at its default 2.
        Start(configUrl: Server.Url + "unknown-");
        Assert.Equal(2, OnlineConfig.Instance.MiddleAds);
    }

    // ---- data kept across a restart ----

    [Fact]
    public void Profile_and_shop_survive_a_restart()
    {
        Start();
        Profile.userLevel = 2;
        Profile.coin = 300;
        // SaveCoin stores the 300 coins before buying; userLevel 2 is set in memory only.
        Profile.SaveCoin();
        Run("click shopButton", "wait 0.1", "click gun1", "wait 0.1", "click okButton", "click gun1");
        Start();
        Assert.Equal(300 - DataCenter.Instance.CurrentShop.gunList[1].cost, Profile.coin);
        Assert.Equal(1, DataCenter.Instance.CurrentShop.gunList[1].ownCount);
        Assert.Equal(1, DataCenter.Instance.CurrentShop.gunList[1].inuse);
        Assert.Equal(0, DataCenter.Instance.CurrentShop.gunList[0].inuse);
        // After the restart the coins, ownership and equipped gun survive, but the level comes
        // back as 1.
        Assert.Equal(1, Profile.userLevel);
    }
}
