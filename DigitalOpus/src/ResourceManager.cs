using System.Collections.Generic;
using UnityEngine;
using GameRules;

/// <summary>
/// Loads the game's resources ("&lt;path&gt;&lt;name&gt;" under Resources) and keeps them until they
/// are unloaded: resources (sheets, maps, prefabs, effects) until ForceUnloadResource, textures
/// of the pages until ClearDynamicTextures unless asked as persistent.
/// </summary>
public class ResourceManager
{
    private static ResourceManager m_instance = null;

    private Dictionary<string, Object> m_resources = new Dictionary<string, Object>();
    private Dictionary<string, Texture2D> m_persistentTextures = new Dictionary<string, Texture2D>();
    private Dictionary<string, Texture2D> m_dynamicTextures = new Dictionary<string, Texture2D>();

    private ResourceManager()
    {
    }

    public static ResourceManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ResourceManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// The resource at path + name (path ends with "/"), or null when there is none.
    /// </summary>
    public Object LoadResource(string path, string name)
    {
        string key = path + name;
        Object resource;
        if (!m_resources.TryGetValue(key, out resource) || resource == null)
        {
            resource = Resources.Load(key);
            if (resource != null)
            {
                m_resources[key] = resource;
            }
        }
        return resource;
    }

    /// <summary>
    /// Forgets a resource loaded by LoadResource and frees it (an asset; a prefab stays for its
    /// copies).
    /// </summary>
    public void ForceUnloadResource(string path, string name)
    {
        string key = path + name;
        Object resource;
        if (m_resources.TryGetValue(key, out resource))
        {
            m_resources.Remove(key);
            if (resource != null && !(resource is GameObject))
            {
                Resources.UnloadAsset(resource);
            }
        }
    }

    /// <summary>
    /// The picture at path + name, or null when there is none. A persistent one is kept for the
    /// whole run, the others until ClearDynamicTextures.
    /// </summary>
    public Texture2D LoadTexture(string path, string name, bool persistent)
    {
        string key = path + name;
        Texture2D texture;
        if (m_persistentTextures.TryGetValue(key, out texture))
        {
            return texture;
        }
        if (m_dynamicTextures.TryGetValue(key, out texture))
        {
            if (persistent)
            {
                m_dynamicTextures.Remove(key);
                m_persistentTextures.Add(key, texture);
            }
            return texture;
        }

        texture = Resources.Load(key) as Texture2D;
        if (texture != null)
        {
            if (persistent)
            {
                m_persistentTextures.Add(key, texture);
            }
            else
            {
                m_dynamicTextures.Add(key, texture);
            }
        }
        return texture;
    }

    /// <summary>
    /// Frees the pictures that are not persistent (when the pages that showed them are gone).
    /// </summary>
    public void ClearDynamicTextures()
    {
        foreach (Texture2D texture in m_dynamicTextures.Values)
        {
            Resources.UnloadAsset(texture);
        }
        m_dynamicTextures.Clear();
    }

    /// <summary>
    /// Loads ahead the backgrounds of the portal and of its battles, kept for the whole run.
    /// </summary>
    public void LoadInitPortalResources()
    {
        LoadTexture("WB000/WB000/", "WarsAndBattles", true);
        for (int i = 0; PortalHelper.Instance.FullBattleNum(i) != "0"; i++)
        {
            LoadTexture("WB000/" + PortalHelper.Instance.FullBattleNum(i) + "/", "background", true);
        }
    }

    /// <summary>
    /// Loads ahead the battle's effects that the air units play, kept with the battle's
    /// resources.
    /// </summary>
    public void LoadInitIngameResources(ScenarioLogic scenarioLogic)
    {
        LoadResource(scenarioLogic.BattleName + "/FX/Effects/", "Bomb_Impact");
        LoadResource(scenarioLogic.BattleName + "/FX/Effects/", "Zone_Bombing");
    }
}
