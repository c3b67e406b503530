using UnityEngine;

/// <summary>
/// The opponent's strength for a round: it draws faster, aims better and carries a better gun as
/// the round rises, up to MAXLEVEL, the round goal.
/// </summary>
public class EnemyDifficulty
{
    public const int MAXLEVEL = 50;

    private static readonly string[] names = { "Greenhorn", "Drifter", "Deputy", "Marshal", "Gunslinger", "Outlaw", "Legend" };

    public int gunId;
    /// <summary>Seconds the first draw takes.</summary>
    public float drawGunTime;
    /// <summary>0..Utility.MaxAccuracyLevel.</summary>
    public int accuracy;
    private string name;

    public EnemyDifficulty(int round)
    {
        int step = Mathf.Min(round, MAXLEVEL);
        // Round 0: 1.5 s draw, accuracy 1, gun 0; round 50: 0.3 s, accuracy 10, gun 10.
        drawGunTime = 1.5f - step * 0.024f;
        accuracy = Mathf.Min(1 + step / 5, Utility.MaxAccuracyLevel);
        gunId = step / 5;
        name = names[step * (names.Length - 1) / MAXLEVEL];
    }

    public override string ToString()
    {
        return name;
    }
}
