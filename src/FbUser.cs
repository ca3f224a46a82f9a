/// <summary>
/// Holds a user's id and name, both set together by the constructor.
/// </summary>
public class FbUser
{
    public string id;
    public string name;

    public FbUser(string id, string name)
    {
        this.id = id;
        this.name = name;
    }
}
