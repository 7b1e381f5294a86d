// Stand-in for the Unity engine, written for this project: Texture, Texture2D and RenderTexture: pictures (blank placeholders).
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }
}
