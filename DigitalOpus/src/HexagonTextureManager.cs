using UnityEngine;

/// <summary>
/// Makes the crossline texture that the hexagon mesh shaders draw the grid lines with, and hands
/// it to the hexagon materials set in the inspector, under m_textureProperty.
/// </summary>
public class HexagonTextureManager : MonoBehaviour
{
    public Material[] m_hexagonMaterials = new Material[0];
    public string m_textureProperty = "_CrossLineTex";
    public int m_textureSize = 64;

    private Texture2D m_crossLineTexture = null;

    public Texture2D CrossLineTexture
    {
        get { return m_crossLineTexture; }
    }

    public void Awake()
    {
        m_crossLineTexture = new Texture2D(m_textureSize, m_textureSize);
        m_crossLineTexture.name = "HexagonCrossLine";

        foreach (Material material in m_hexagonMaterials)
        {
            if (material != null)
            {
                material.SetTexture(m_textureProperty, m_crossLineTexture);
            }
        }
    }
}
