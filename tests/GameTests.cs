using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host, as a player would, in a fresh data folder.
/// </summary>
public abstract class GameTests : IDisposable
{
    protected static readonly OnlineConfigServer.ConfigServer Server = OnlineConfigServer.ConfigServer.Start();
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "duel-tests", Guid.NewGuid().ToString("N"));
    protected Game Game;

    protected Game Start(int seed = 1, string scene = Game.LoadSceneName, string configUrl = null)
    {
        Game = new Game(new GameSettings { DataFolder = DataFolder, Seed = seed, ConfigUrl = configUrl ?? Server.Url, FirstScene = scene });
        Game.Execute("wait 0.1");
        return Game;
    }

    protected string Run(params string[] commands) => string.Join("\n", commands.Select(c => Game.Execute(c)));

    protected static Profile Profile => DataCenter.Instance.CurrentProfile;
    protected static PlayerController Player => DataCenter.Instance.playerController;
    protected static PlayerController Enemy => DataCenter.Instance.enemyController;

    /// <summary>The newest live component of that type, or null.</summary>
    protected static T Find<T>() where T : Component =>
        EngineHost.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).LastOrDefault();

    protected static string TextOf(string name) =>
        EngineHost.AllObjects().LastOrDefault(go => go.name == name && go.activeInHierarchy)?.GetComponent<Text>()?.text;

    /// <summary>Sets the saved round, then plays from the start screen to the main scene.</summary>
    protected void EnterMainGame(int round = 0)
    {
        Profile.round = round;
        Profile.SaveCurrentScoreAndRound();
        Run("click playButton", "wait 2");
    }

    /// <summary>Past the round banner, held through the countdown, finger lifted at FIRE.</summary>
    protected void Countdown() => Run("press 900 400", "wait 3.1", "release");

    /// <summary>Into a normal duel of round 1.</summary>
    protected void StartDuel()
    {
        EnterMainGame();
        Countdown();
    }

    /// <summary>A tap at the opponent's head: the shot leaves once the arm has settled (about 0.2 s).</summary>
    protected void Fire() => Run("press 897 283", "wait 0.3", "release", "wait 0.6");

    protected void KillEnemy()
    {
        for (int i = 0; i < 2; i++) { Fire(); Run("hit enemy head"); }
    }

    /// <summary>From FIRE: two of the enemy's shots reach the player's head, then the lose screen.</summary>
    protected void LoseDuel()
    {
        Run("wait 1.5");
        for (int i = 0; i < 2; i++) Run("wait 0.7", "hit player head");
        Run("wait 2.1");
    }

    public void Dispose()
    {
        Billing.InAppStore.AnswerPaidForTest(false);
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
