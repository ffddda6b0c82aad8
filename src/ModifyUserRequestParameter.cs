/// <summary>
/// A name and value pair that WebManager.ModifyUserRequest turns into one escaped query item, such
/// as os=….
/// </summary>
public class ModifyUserRequestParameter
{
    public WebManager.ModifyUserRequestParameterName name;
    public string value;

    public ModifyUserRequestParameter(WebManager.ModifyUserRequestParameterName name, string value)
    {
        this.name = name;
        this.value = value;
    }
}
