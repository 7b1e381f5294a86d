// Stand-in for the Unity engine, written for this project: TextAsset, a file that Resources.Load
// read from the host's resources folder.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset()
        {
            m_bytes = new byte[0];
        }

        internal TextAsset(string file)
        {
            m_bytes = File.ReadAllBytes(file);
            name = Path.GetFileNameWithoutExtension(file);
        }

        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }
    }
}
