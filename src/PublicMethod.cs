using System.Text;

public static class PublicMethod
{
    /// <summary>
    /// Joins the text of every argument; a null counts as empty.
    /// </summary>
    public static string StringBuild(params object[] args)
    {
        StringBuilder builder = new StringBuilder();
        foreach (object arg in args) builder.Append(arg);
        return builder.ToString();
    }

    /// <summary>
    /// UTF-8 percent escapes, a space as %20.
    /// </summary>
    public static string MyEscapeURL(string text)
    {
        return System.Uri.EscapeDataString(text ?? string.Empty);
    }
}
