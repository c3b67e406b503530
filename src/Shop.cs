/*
 * Builds one user's guns and hats by joining the fixed gun and hat tables with that user's
 * user_gun and user_hat rows. Each row becomes a Gun or Hat that carries the userid, so that its
 * own SaveToDatabase can write ownCount and inuse back. Both queries sort by id, so list order
 * follows the ids.
 */
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

/// <summary>
/// One user's guns and hats; the list index is the item id.
/// </summary>
public class Shop
{
    public List<Gun> gunList = new List<Gun>();
    public List<Hat> hatList = new List<Hat>();

    public static Shop Load(SqliteConnection connection, string userid)
    {
        Shop shop = new Shop();
        using (SqliteCommand command = DataCenter.CreateCommand(connection,
            "SELECT g.id, g.cost, g.unlockLevel, g.bulletCount, g.interval, u.ownCount, u.inuse FROM gun g " +
            "JOIN user_gun u ON u.gunId = g.id WHERE u.userid = $userid ORDER BY g.id", "$userid", userid))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            // The join is inner, so only items that have a row for this user are loaded. The index
            // matches the id only when the ids run 0, 1, 2 with no gaps.
            while (reader.Read())
            {
                Gun gun = new Gun();
                gun.userid = userid;
                gun.id = reader.GetInt32(0);
                gun.cost = reader.GetInt32(1);
                gun.unlockLevel = reader.GetInt32(2);
                gun.bulletCount = reader.GetInt32(3);
                // interval is read as a float, in seconds between shots.
                gun.interval = reader.GetFloat(4);
                gun.ownCount = reader.GetInt32(5);
                gun.inuse = reader.GetInt32(6);
                shop.gunList.Add(gun);
            }
        }
        // The first reader has been disposed by this point, so the second command runs on the same
        // connection.
        using (SqliteCommand command = DataCenter.CreateCommand(connection,
            "SELECT h.id, h.cost, h.unlockLevel, u.ownCount, u.inuse FROM hat h " +
            "JOIN user_hat u ON u.hatId = h.id WHERE u.userid = $userid ORDER BY h.id", "$userid", userid))
        using (SqliteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                Hat hat = new Hat();
                hat.userid = userid;
                hat.id = reader.GetInt32(0);
                hat.cost = reader.GetInt32(1);
                hat.unlockLevel = reader.GetInt32(2);
                hat.ownCount = reader.GetInt32(3);
                hat.inuse = reader.GetInt32(4);
                shop.hatList.Add(hat);
            }
        }
        return shop;
    }
}
