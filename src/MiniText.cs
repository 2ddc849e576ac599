/// <summary>
/// Resolve replaces every %p in a string with the current static playerName.
/// </summary>
public class MiniText
{
    public static string playerName = "Ben";

    public static string Resolve(string s)
    {
        s = s.Replace(playerNameDelimiter, playerName);
        return s;
    }

    #region delimiters
    public const string playerNameDelimiter = "%p";
    #endregion
}
