using System.Collections.Generic;

/// <summary>
/// The flags of one play of a stage.
/// </summary>
public class Session
{
    private static readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

    public static bool GetBoolean(string key, bool defaultvalue = false)
    {
        bool value;
        return flags.TryGetValue(key, out value) ? value : defaultvalue;
    }

    public static void SetBoolean(string key, bool value)
    {
        flags[key] = value;
    }

    public static void AllDelete()
    {
        flags.Clear();
    }
}

/// <summary>
/// Lets a stage read its flags through its Session property as well.
/// </summary>
public static class SessionExtention
{
    public static bool GetBoolean(this Session session, string key, bool defaultvalue = false)
    {
        return Session.GetBoolean(key, defaultvalue);
    }
}
