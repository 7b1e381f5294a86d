/*
 * Exposes Unity's data, persistent save and streaming-assets folder paths as static properties,
 * along with two fixed file extension strings.
 */
using GameRules;
using UnityEngine;

public class FilePathing
{
    public static string ApplicationDataPath { get { return Application.dataPath; } }
    public static string ApplicationSaveDataPath { get { return Application.persistentDataPath; } }
    public static string ApplicationStreamingAssets { get { return Application.streamingAssetsPath; } }
    public static string SaveExt { get { return ".wbs"; } }
    public static string ProfileExt { get { return ".wbp"; } }
}
