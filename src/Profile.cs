/*
 * Reads one user's row of the profile table into public fields and writes chosen columns back.
 * Load reads the columns by their position in its SELECT. Each Save method hands its column
 * assignments and parameter name/value pairs to Update. Update adds the userid pair and sends an
 * UPDATE through DataCenter.Execute.
 */
using Microsoft.Data.Sqlite;

/// <summary>
/// One user's progress, a row of the profile table. Each Save method writes only its own columns.
/// </summary>
public class Profile
{
    public string userid;
    public int playerId;
    public int userLevel;
    public int currentXp;
    public int coin;
    public int lives;
    public int round;
    public int currentScore;
    public int highScore;

    public static Profile Load(SqliteConnection connection, string userid)
    {
        using (SqliteCommand command = DataCenter.CreateCommand(connection,
            "SELECT playerId, userLevel, currentXp, coin, lives, round, currentScore, highScore FROM profile WHERE userid = $userid",
            "$userid", userid))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            // A row for userid must exist: when none does, Read returns false and the column reads
            // below throw.
            reader.Read();
            Profile profile = new Profile();
            profile.userid = userid;
            // The indexes follow the order of the SELECT list, so a change to that list must be
            // matched here.
            profile.playerId = reader.GetInt32(0);
            profile.userLevel = reader.GetInt32(1);
            profile.currentXp = reader.GetInt32(2);
            profile.coin = reader.GetInt32(3);
            profile.lives = reader.GetInt32(4);
            profile.round = reader.GetInt32(5);
            profile.currentScore = reader.GetInt32(6);
            profile.highScore = reader.GetInt32(7);
            return profile;
        }
    }

    public void SaveCoin()
    {
        Update("coin = $coin", "$coin", coin);
    }

    public void SaveLives()
    {
        Update("lives = $lives", "$lives", lives);
    }

    public void SaveHighScore()
    {
        Update("highScore = $highScore", "$highScore", highScore);
    }

    public void SaveCurrentScoreAndRound()
    {
        Update("currentScore = $currentScore, round = $round", "$currentScore", currentScore, "$round", round);
    }

    public void SaveUserLevelAndXp()
    {
        Update("userLevel = $userLevel, currentXp = $currentXp", "$userLevel", userLevel, "$currentXp", currentXp);
    }

    public void SaveCoinAndXp()
    {
        Update("coin = $coin, currentXp = $currentXp", "$coin", coin, "$currentXp", currentXp);
    }

    public void SavePlayerId()
    {
        Update("playerId = $playerId", "$playerId", playerId);
    }

    /// <summary>
    /// assignments name the columns; the values come as parameter name/value pairs.
    /// </summary>
    private void Update(string assignments, params object[] parameters)
    {
        // The userid pair goes after the caller's pairs. Example: SaveCoin passes ["$coin", coin]
        // (length 2), so all becomes ["$coin", coin, "$userid", userid], with length 4.
        object[] all = new object[parameters.Length + 2];
        parameters.CopyTo(all, 0);
        all[parameters.Length] = "$userid";
        all[parameters.Length + 1] = userid;
        // Only the assignment text is joined into the SQL, and every caller passes a fixed literal
        // for it. The values go in as bound parameters.
        DataCenter.Execute("UPDATE profile SET " + assignments + " WHERE userid = $userid", all);
    }
}
