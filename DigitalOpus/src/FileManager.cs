/*
 * Supplies save and asset bundle folder paths under FilePathing.ApplicationSaveDataPath and
 * creates those folders on demand. It also wraps file listing, recursive logging and deletion. A
 * single shared instance is reached through Instance, which creates it on first use.
 */
using System.IO;
using UnityEngine;

public class FileManager
{
    private static FileManager m_instance;

    // CONSTRUCTORS

    public FileManager() 
	{
        // A later construction still yields a usable object but leaves the first instance
        // registered.
        if (m_instance != null) 
		{
            return;
        }

        m_instance = this;
    }

    // GETTERS/SETTERS

    public static FileManager Instance 
	{
        get 
		{
            if (m_instance == null) 
			{
                m_instance = new FileManager();
            }

            return m_instance;
        }
    }

    public string GetLocalProfilePath()
    {
		// Same folder as the single-player saves, so its check in CreateApplicationStructure finds
		// it already made.
		var profilePath = this.GetSingleplayerSavePath();
        return profilePath;
    }

    public string GetSingleplayerSavePath()
    {
        return FilePathing.ApplicationSaveDataPath + "/WBSavesSingle/";
    }

    public string GetMultiplayerSavePath()
    {
        return FilePathing.ApplicationSaveDataPath + "/WBSavesMulti/";
    }

    public string GetAssetsBundlePath()
    {
        return FilePathing.ApplicationSaveDataPath + "/WBAssetsBundle/";
    }

    public void CreateApplicationStructure()
    {
        // Each folder is created only when missing; every path ends in a slash.
        if (!this.CheckDirectory(this.GetSingleplayerSavePath()))
        {
            this.CreateDirectory(this.GetSingleplayerSavePath());
        }

        if (!this.CheckDirectory(this.GetMultiplayerSavePath()))
        {
            this.CreateDirectory(this.GetMultiplayerSavePath());
        }

        if (!this.CheckDirectory(this.GetAssetsBundlePath()))
        {
            this.CreateDirectory(this.GetAssetsBundlePath());
        }

        if (!this.CheckDirectory(this.GetLocalProfilePath()))
        {
            this.CreateDirectory(this.GetLocalProfilePath());
        }
    }

    public void DisplayDirectory(string path)
    {
        Debug.Log("Folder: " + path);

        var files = Directory.GetFiles(path);
        foreach (var file in files)
        {
            Debug.Log("File: " + file);
        }

        var directories = Directory.GetDirectories(path);
        foreach (var directory in directories)
        {
            // Recurses depth first: a folder's files are logged before its subfolders are walked.
            this.DisplayDirectory(directory);
        }
    }

    public bool CheckDirectory(string path)
    {
        if (Directory.Exists(path))
        {
            return true;
        }

        return false;
    }

    public void CreateDirectory(string path)
    {
        // Directory.CreateDirectory also creates missing parent folders and does nothing if the
        // folder exists.
        Directory.CreateDirectory(path);
    }

    public string[] GetFilesInDirectory(string path)
    {
        var filePaths = Directory.GetFiles(path);
        return filePaths;
    }

    public void DeleteFile(string path)
    {
        // A missing file is only logged, not treated as an error.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        else
        {
            Debug.Log("FileManager> Unable to delete file as it does not exist (filepath : " + path);
        }
    }
}
