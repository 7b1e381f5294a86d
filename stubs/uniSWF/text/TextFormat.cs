// Stand-in for the uniSWF renderer, written for this project: TextFormat, the look of a text
// field's characters (kept as state).
namespace pumpkin.text
{
    public class TextFormat
    {
        /// <summary>The size of the characters, in pixels.</summary>
        public float size { get; set; } = 12f;
    }
}
