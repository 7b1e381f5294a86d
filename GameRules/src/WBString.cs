namespace GameRules
{
    /// <summary>
    /// String helpers of the game.
    /// </summary>
    public class WBString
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

        /// <summary>
        /// A combat modifier with its sign: 2 gives "+2" and -1 gives "-1".
        /// </summary>
        public static string FormatCombatModifierInteger(int value)
        {
            return value > 0 ? "+" + value : value.ToString();
        }
    }
}
