// Stand-in for the Unity engine, written for this project: UnityEngine.UI.Text, a text label of the Unity interface (the text is kept; nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }
}
