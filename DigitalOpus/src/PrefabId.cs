/// <summary>
/// Two members with values 0 and 1; HexagonPrefab is the default value.
/// </summary>
public enum PrefabId
{
	HexagonPrefab,
	HexagonHeight0Prefab
}
