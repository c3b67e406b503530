/// <summary>
/// A shop gun: fixed stats from the gun table, ownCount and inuse per user.
/// </summary>
public class Gun
{
    public string userid;
    public int id;
    public int cost;
    public int unlockLevel;
    public int bulletCount;
    /// <summary>Seconds between shots.</summary>
    public float interval;
    public int ownCount;
    public int inuse;

    public void SaveToDatabase()
    {
        DataCenter.Execute("UPDATE user_gun SET ownCount = $ownCount, inuse = $inuse WHERE userid = $userid AND gunId = $id",
            "$ownCount", ownCount, "$inuse", inuse, "$userid", userid, "$id", id);
    }
}
