// The start of the game: the prefabs the scripts load by name, built in code as the Unity editor
// would have saved them.
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
        Engine.RegisterPrefab("Prefabs/PhotonClient", BuildPhotonClient);
        Engine.RegisterPrefab("Prefabs/RestrictionManager", () => Single<RestrictionManager>("RestrictionManager"));
        Engine.RegisterPrefab("Prefabs/ManagerUpdater", () => Single<ManagerUpdater>("ManagerUpdater"));
        Engine.RegisterPrefab("Prefabs/NotificationManager", () => Single<NotificationManager>("NotificationManager"));
        Engine.ResourceResolver = Art.Resolve;
        pumpkin.display.DisplayObjectContainer.PlaceholderChildSize = Art.PlaceholderChildSize;
        IngamePrefabs.Register();
    }

    /// <summary>
    /// A prefab made of one object with one component.
    /// </summary>
    private static GameObject Single<T>(string name) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        gameObject.AddComponent<T>();
        return gameObject;
    }

    /// <summary>
    /// The client of the game server, pointed at the address given to the start.
    /// </summary>
    private static GameObject BuildPhotonClient()
    {
        GameObject client = new GameObject("PhotonClient");
        WBPhotonClient photon = client.AddComponent<WBPhotonClient>();
        photon.m_useLocalIp = true;
        photon.m_localIp = Program.ServerHost;
        photon.m_ServerPort = Program.ServerPort;
        return client;
    }
}
