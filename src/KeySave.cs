/// <summary>
/// PlayerPrefs key names.
/// </summary>
public static class KeySave
{
    public const string levelWin = "levelWin";
    public const string KeyHelp = "KeyHelp";
    public const string levelPlay = "levelPlay";
}
