/// <summary>
/// Friend record deserialized from the database, holding name and uid.
/// </summary>
public class FireBaseFriend
{
    public string name;
    public string uid;
}
