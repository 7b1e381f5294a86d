namespace WBString
{
    /// <summary>
    /// Holds a text (such as a map export) so it is handed around by reference.
    /// </summary>
    public class StringContainer
    {
        public string m_text;

        public StringContainer(string text)
        {
            m_text = text;
        }
    }
}
