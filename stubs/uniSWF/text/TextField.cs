// Stand-in for the uniSWF renderer, written for this project: TextField, a text box (its text is
// kept, nothing is drawn). In this stand-in a TextField is also a MovieClip, so that the blank
// child that a placeholder clip makes on first use answers both "as MovieClip" and "as TextField".
using pumpkin.display;

namespace pumpkin.text
{
    public class TextField : MovieClip
    {
        private string m_text = string.Empty;

        public TextField()
        {
        }

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public bool multiline { get; set; }

        /// <summary>The lines of the text (it is not wrapped: one line per line break, plus one).</summary>
        public int numLines { get { return m_text.Split('\n').Length; } }

        public TextFormat textFormat { get; set; } = new TextFormat();

        /// <summary>A blank placeholder child of that name (see DisplayObjectContainer).</summary>
        internal static TextField Placeholder(string name)
        {
            TextField t = new TextField { name = name };
            t.MakePlaceholder();
            return t;
        }
    }
}
