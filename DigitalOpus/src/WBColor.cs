namespace GameRules
{
    /// <summary>
    /// A colour outside the engine (red, green, blue, alpha from 0 to 1), as the rules hand it to
    /// the display (UnityHelper converts it).
    /// </summary>
    public class WBColor
    {
        public float m_red;
        public float m_green;
        public float m_blue;
        public float m_alpha;

        public WBColor(float red, float green, float blue, float alpha)
        {
            m_red = red;
            m_green = green;
            m_blue = blue;
            m_alpha = alpha;
        }
    }
}
