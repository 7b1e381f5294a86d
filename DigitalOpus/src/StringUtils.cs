/// <summary>
/// Text helpers of the interface.
/// </summary>
public static class StringUtils
{
    /// <summary>
    /// The text with its first letter in upper case: "points" gives "Points".
    /// </summary>
    public static string ToUpperFirst(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        return char.ToUpper(text[0]) + text.Substring(1);
    }
}
