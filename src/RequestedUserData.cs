/// <summary>
/// The user whom the token names, as the server sends it.
/// </summary>
public class RequestedUserData
{
    public string username;
    public int permission;
}
