/// <summary>
/// A shop hat: fixed cost and unlock level from the hat table, ownCount and inuse per user.
/// </summary>
public class Hat
{
    public string userid;
    public int id;
    public int cost;
    public int unlockLevel;
    public int ownCount;
    public int inuse;

    public void SaveToDatabase()
    {
        DataCenter.Execute("UPDATE user_hat SET ownCount = $ownCount, inuse = $inuse WHERE userid = $userid AND hatId = $id",
            "$ownCount", ownCount, "$inuse", inuse, "$userid", userid, "$id", id);
    }
}
