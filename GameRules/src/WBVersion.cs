namespace GameRules
{
    /// <summary>
    /// A version number such as "1.6.0.0", as the client sends it and maps are saved with.
    /// </summary>
    public class WBVersion
    {
        private string m_version;

        public WBVersion(string version)
        {
            m_version = version;
        }

        public override string ToString()
        {
            return m_version;
        }
    }
}
