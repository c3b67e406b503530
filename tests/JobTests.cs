/*
 * Plays each feature of the game end to end. Every test starts a fresh game through GameTests,
 * which gives it its own data folder and points it at the shared config server. The test drives
 * the game with text commands such as click, press, release, wait and hit, then checks the active
 * scene, live components, UI text, saved profile values and the host's report, sound and GUI logs.
 * Waits are seconds of game time, long enough to clear the animation or delay each check depends
 * on. Tests never run in parallel (GameTests turns that off), and they read shared statics such as
 * DataCenter.Instance and EngineHost.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, played through the host's scenes and commands.</summary>
public class JobTests : GameTests
{
    [Fact]
    public void Launch_moves_on_to_the_start_screen()
    {
        // Start already waits 0.1 s, so by now the launch scene has handed over to the start
        // screen.
        Start();
        Assert.Equal(Utility.StartGameSceneName, EngineHost.ActiveScene);
        Assert.NotNull(Find<StartGameSceneUIRoot>());
    }

    [Fact]
    public void Start_screen_loads_the_user_walks_a_fighter_and_swaps_backgrounds()
    {
        Start();
        // A fresh data folder yields user id "1", the id other tests pass to InitUserData to read
        // the saved profile back.
        Assert.Equal("1", Profile.userid);
        PlayerController walker = Find<PlayerController>();
        Assert.Equal("walk", walker.animator.currentState);
        Assert.NotNull(Find<SoundUIManager>());
        Assert.True(Find<AudioSource>().isPlaying);
        Assert.Contains("ad: interstitial GameStart", EngineHost.Reports);
        Image mask = Find<StartGameSceneUIRoot>().mask;
        // The mask's _Center tracks the background swap. After 7 s it is below -0.6; after 4.5 s
        // more it has settled at -0.15, with exactly one bg object active.
        Run("wait 7");
        Assert.True(mask.material.GetFloat("_Center") < -0.6f);
        Run("wait 4.5");
        Assert.Equal(-0.15f, mask.material.GetFloat("_Center"), 2);
        Assert.Equal(1, EngineHost.AllObjects().Count(go => go.name.StartsWith("bg") && go.activeInHierarchy));
        GameObject background = EngineHost.AllObjects().Single(go => go.name.StartsWith("bg") && go.activeInHierarchy);
        // Opening and closing the gunfighter chooser mid-cycle must not disturb the swap. 3 s
        // after backButton the centre is still -0.15 and the same background shows; only 3 s later
        // does it drop below -0.6 again.
        Run("wait 4", "click gunfighterButton", "wait 0.1", "click backButton", "wait 3");
        Assert.Equal(-0.15f, mask.material.GetFloat("_Center"), 2);
        Assert.True(background.activeInHierarchy);
        Run("wait 3");
        Assert.True(mask.material.GetFloat("_Center") < -0.6f);
    }

    [Fact]
    public void Play_fades_out_then_loads_the_main_game_through_the_switch_scene()
    {
        Start();
        // Half a second into the fade the GUI log holds a box drawn at 0.50, and the scene has not
        // changed yet.
        Run("click playButton", "wait 0.5");
        Assert.Contains(EngineHost.GuiDrawn, d => d.StartsWith("box") && d.EndsWith("0.50"));
        Assert.Equal(Utility.StartGameSceneName, EngineHost.ActiveScene);
        Run("wait 0.6");
        // Report order proves the path: SwitchScene is logged after at least one earlier report,
        // and MainGame after SwitchScene.
        int switchAt = EngineHost.Reports.IndexOf("scene: SwitchScene");
        Assert.True(switchAt > 0 && EngineHost.Reports.IndexOf("scene: MainGame") > switchAt);
        Assert.NotNull(MainGameUIManager.Instance);
    }

    [Fact]
    public void Normal_duel_counts_down_while_held_pauses_on_release_and_both_fire()
    {
        Start();
        EnterMainGame();
        // Saved round 0 shows as round 1 of EnemyDifficulty.MAXLEVEL in the banner.
        Assert.Equal("ROUND 1/" + EnemyDifficulty.MAXLEVEL + " START", TextOf("roundText"));
        Assert.Equal("Opponent: " + DataCenter.Instance.playerName[DataCenter.Instance.enemyId], TextOf("enemyNameText"));
        Assert.Equal("Difficulty: " + DataCenter.Instance.CurrentDifficulty, TextOf("difficultyText"));
        // A press removes the start banner and shows 3. Releasing a second later opens the pause
        // screen and hides the countdown text.
        Run("press 900 400");
        Assert.Null(Find<StartGameUIManager>());
        Assert.Equal("3", TextOf("countDownText"));
        Run("wait 1", "release");
        Assert.NotNull(Find<GamePauseUIManager>());
        Assert.Null(TextOf("countDownText"));
        // Pressing again closes the pause screen. 2.05 s later the text reads 1, and a second
        // after that FIRE, so the count runs its full three seconds again after the pause instead
        // of carrying on from the second already spent.
        Run("press 900 400");
        Assert.Null(Find<GamePauseUIManager>());
        Run("wait 2.05");
        Assert.Equal("1", TextOf("countDownText"));
        Run("wait 1");
        Assert.Equal("FIRE", TextOf("countDownText"));
        Run("release");
        // One shot leaves 5 of the 6 bullets, and the bullet is on the player's bullet layer.
        Fire();
        Assert.Equal("5", TextOf("playerBulletCountText"));
        Assert.Contains(Find<Bullet>().gameObject.layer, new[] { Utility.BulletPlayerId });
        // Waiting the difficulty's drawGunTime gives the enemy time to spend at least one of its
        // own six bullets.
        Run("wait " + DataCenter.Instance.CurrentDifficulty.drawGunTime);
        Assert.True(Enemy.frontArmController.BulletCount < 6);
    }

    [Fact]
    public void Hits_wound_pay_knock_the_gun_out_drop_the_hat_and_kill()
    {
        Start();
        StartDuel();
        Fire();
        // Head hit: the enemy loses BloodHeadShoot, the bar shows 0.5, and coins rise from the
        // starting 50 by HeadShootAward. The hat's body is no longer kinematic, so it falls, and
        // one head wound is recorded.
        Run("hit enemy head");
        Assert.Equal(Utility.BloodCount - Utility.BloodHeadShoot, Enemy.BloodCount);
        Assert.Equal(0.5f, MainGameUIManager.Instance.enemyBloodImage.fillAmount);
        Assert.Equal(50 + Utility.HeadShootAward, Profile.coin);
        Assert.True(Player.achieveHeadShot);
        Assert.False(Enemy.hatComponent.Rgdbody2D.isKinematic);
        Assert.Single(DataCenter.Instance.enemyHeadWoundList);
        Fire();
        // A hit on front_gun knocks the enemy's gun out; the next head hit kills, and the player's
        // front arm then plays an arm_player_casual state.
        Run("hit enemy front_gun");
        Assert.False(Enemy.frontArmController.HaveGun);
        Fire();
        Run("hit enemy head", "wait 0.5");
        Assert.True(Enemy.IsDead);
        Assert.StartsWith("arm_player_casual", Player.frontArmController.animator.currentState);
    }

    [Fact]
    public void Results_win_saves_the_next_round_lose_resets_the_run_draw_offers_restart()
    {
        Start();
        StartDuel();
        KillEnemy();
        // 2.1 s after the kill the win screen is up, and its total equals the running score.
        // Reading user 1 back shows that round 1 was saved.
        Run("wait 2.1");
        var win = Find<GameWinUIManager>();
        Assert.NotNull(win);
        Assert.Equal(Profile.currentScore.ToString(), win.totalText.text);
        DataCenter.Instance.InitUserData("1");
        Assert.Equal(1, Profile.round);

        Run("click continueButton", "wait 2");
        // Losing that round resets the saved round to 0.
        Countdown();
        LoseDuel();
        Assert.NotNull(Find<GameLoseUIManager>());
        Assert.Equal(0, Profile.round);

        Run("click restartButton", "wait 2");
        Countdown();
        // Six shots that hit nothing use up the gun. 6 s later the draw screen shows, and its
        // restart keeps the same opponent.
        for (int i = 0; i < 6; i++) Fire();
        Run("wait 6");
        Assert.NotNull(Find<GameDrawUIManager>());
        int enemyId = DataCenter.Instance.enemyId;
        Run("click restartButton", "wait 2");
        Assert.Equal(enemyId, DataCenter.Instance.enemyId);
        Assert.Null(Find<GameDrawUIManager>());
    }

    [Fact]
    public void Level_up_screen_shows_the_new_level_and_its_unlocks_before_the_result()
    {
        Start();
        // XP starts one short of level 2's threshold, so the first award of the duel crosses it.
        Profile.currentXp = DataCenter.Instance.userLevelValue[2] - 1;
        StartDuel();
        KillEnemy();
        Run("wait 2.1");
        Assert.Equal(2, Profile.userLevel);
        Assert.Equal("2", TextOf("levelText"));
        // Level 2 names opponent 3 (an index into playerName) and HAT 1 as unlocks. The win screen
        // appears only after continue closes the level-up screen.
        Assert.Equal("Opponent: " + DataCenter.Instance.playerName[3], TextOf("unlock1Text"));
        Assert.Equal("HAT 1", TextOf("unlock2Text"));
        Assert.Null(Find<GameWinUIManager>());
        Run("click continueButton", "wait 2.1");
        Assert.Null(Find<GameLevelUpUIManager>());
        Assert.NotNull(Find<GameWinUIManager>());
    }

    [Fact]
    public void Bonus_round_of_bottles_from_intro_to_result()
    {
        Start();
        // Saved round 10 is a bottle round. After the intro's startButton, 0.7 s brings the first
        // bottle.
        EnterMainGame(10);
        Assert.Equal(LevelType.ShootTheBottle, MainGameUIManager.Instance.LevelType);
        Assert.Equal(DataCenter.Instance.bonusLevelDetails[0], TextOf("detailText"));
        Run("click startButton", "wait 0.7");
        Assert.NotNull(Find<Bottle>());
        Fire();
        Run("shoot bottle");
        Assert.Equal(1, Player.BulletShootBottleCount);
        Assert.Equal(50 + Utility.BottleShootAward, Profile.coin);
        // The last five shots use up the gun, and 5 s later the bonus result (bonus1_complete)
        // shows accuracy 5 and saves round 11.
        for (int i = 0; i < 5; i++) Fire();
        Run("wait 5");
        var result = Find<GameWinUIManager>();
        Assert.Equal("bonus1_complete", result.name);
        Assert.Equal("5", result.accuracyText.text);
        Assert.Equal(11, Profile.round);
    }

    [Fact]
    public void Shop_buys_after_confirm_and_equips_one_gun()
    {
        Start();
        Profile.userLevel = 2;
        Profile.coin = 500;
        // Level 2 and 500 coins make gun1 unlocked and affordable. The click opens a confirmation,
        // and ok buys the gun for its cost.
        Run("click shopButton", "wait 0.1", "click gun1");
        Assert.NotNull(Find<ShopBuyConfirmUIManager>());
        Run("click okButton");
        Gun gun = DataCenter.Instance.CurrentShop.gunList[1];
        Assert.Equal(1, gun.ownCount);
        Assert.Equal(500 - gun.cost, Profile.coin);
        // The sounds command empties the sound log, so exactly one click sound is left after gun1
        // is tapped again. That tap equips gun1 and unequips gun 0; the item shows its check mark,
        // and the preview fighter holds gun1's sprite.
        Run("sounds", "click gun1");
        Assert.Single(EngineHost.Sounds, "sound/ButtonClick");
        Assert.Equal(1, gun.inuse);
        Assert.Equal(0, DataCenter.Instance.CurrentShop.gunList[0].inuse);
        Assert.True(Find<ShopUIManager>().gunListTransform.GetChild(1).GetComponent<ShopItemGun>().checkMark.activeSelf);
        Assert.Equal("shop/item/gun1", Find<ShopUIManager>().charactorRoot.GetComponentInChildren<GunComponent>().SpriteRenderer.sprite.name);
        // The store answers unpaid unless a test sets it (GameTests.Dispose sets it back after
        // each test), so buying a lives pack is reported as unpaid.
        Run("click livesButton", "click lives0");
        Assert.Contains("store: purchase lives_pack_1 unpaid", EngineHost.Reports);
    }

    [Fact]
    public void Gunfighter_chooser_saves_an_unlocked_fighter_and_rebuilds_the_walker()
    {
        Start();
        // nextButton moves the chooser to fighter 1; choseButton saves it, closes the chooser and
        // rebuilds the walker with a Woman skeleton.
        Run("click gunfighterButton", "wait 0.1", "click nextButton", "wait 0.1");
        Assert.Equal(DataCenter.Instance.playerName[1], TextOf("nameText"));
        Run("click choseButton", "wait 0.1");
        Assert.Null(Find<ChoseGunfighterManager>());
        Assert.Equal(1, Profile.playerId);
        Assert.Equal(SkeletonType.Woman, Find<PlayerController>().SkType);
        // Reading the profile back shows the choice was saved. In the main game both arms' big-arm
        // joints share one anchor.
        DataCenter.Instance.InitUserData("1");
        Assert.Equal(1, Profile.playerId);
        Run("click playButton", "wait 2");
        Assert.Equal(SkeletonType.Woman, Player.SkType);
        Assert.Equal(Player.backArmController.bigArmJoint.anchor, Player.frontArmController.bigArmJoint.anchor);
    }

    [Fact]
    public void Sound_off_is_kept_across_runs()
    {
        Start();
        // Sound is turned off before the log is emptied, so the play click adds nothing. The
        // second Start reuses this DataFolder, so the setting is read back and the disabled icon
        // shows.
        Run("click soundButton", "sounds", "click playButton");
        Assert.False(AudioManager.Instance.SoundStatus);
        Assert.Empty(EngineHost.Sounds);
        Start();
        Assert.False(AudioManager.Instance.SoundStatus);
        Assert.True(Find<SoundUIManager>().disableIcon.activeSelf);
    }

    [Fact]
    public void Quit_from_the_button_and_from_the_back_key_dialog()
    {
        Start();
        Run("click quitButton");
        Assert.Contains("application: quit", EngineHost.Reports);
        EngineHost.Reports.Clear();
        // Escape opens the quit confirmation; its ok shows the GameEnd interstitial, then quits.
        Run("key escape");
        Assert.NotNull(QuitGameConfirmUIManager.Instance);
        Run("click okButton");
        Assert.Contains("ad: interstitial GameEnd", EngineHost.Reports);
        Assert.Contains("application: quit", EngineHost.Reports);
    }

    [Fact]
    public void Rate_opens_the_store_page_and_high_score_the_leaderboard()
    {
        Start();
        Run("click rateButton", "click highScoreButton");
        // The rate link ends with the bundle identifier, and the leaderboard report begins with
        // Utility.LeaderboardId.
        Assert.Contains("application: open url https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier, EngineHost.Reports);
        Assert.Contains(EngineHost.Reports, r => r.StartsWith("leaderboard: " + Utility.LeaderboardId));
    }

    [Fact]
    public void Online_ad_settings_come_from_the_server()
    {
        Start();
        // These are the values the shared test server sends; RuleTests checks the defaults used
        // when the server fails.
        Assert.Equal(3, OnlineConfig.Instance.MiddleAds);
        Assert.Equal(1, OnlineConfig.Instance.EndAds);
    }

    [Fact]
    public void Analytics_demo_logs_the_session_and_both_level_buttons()
    {
        // Starts in the analytics example scene; the gui commands press its on-screen buttons by
        // label.
        Start(scene: Game.ExampleSceneName);
        Run("gui StartLevel", "gui FinishLevel");
        Assert.Contains(EngineHost.Reports, r => r.StartsWith("analytics: session start"));
        Assert.Contains("analytics: start level your level name", EngineHost.Reports);
        Assert.Contains("analytics: finish level your level name", EngineHost.Reports);
    }

    [Fact]
    public void Walk_animation_event_plays_a_footstep()
    {
        Start();
        // The sound log is emptied first, so the footstep is the only sound in it.
        Run("sounds", "event FootStep");
        Assert.Equal(new[] { "sound/footstep" }, EngineHost.Sounds);
    }
}
