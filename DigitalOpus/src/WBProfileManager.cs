using System.IO;
using UnityEngine;
using GameRules;
using WBShared;

/// <summary>
/// The player's profile in play (CurrentProfile) and the profiles kept on the device: the one
/// offline profile, the guest or named local profile (WBProfile.LocalProfileName in the single
/// player save folder), and the profile of each account that logged in here ("&lt;email&gt;.wbp"
/// in the multiplayer save folder), each written whole by WBCustomTypes. The account last logged
/// in, its password and its automatic login data are kept for the next start.
/// </summary>
public class WBProfileManager
{
    private const string LastProfileUsedKey = "com.warsandbattles.LastProfileUsed";
    private const string PasswordKeyPrefix = "com.warsandbattles.Password.";
    private const string AutomaticLoginFileName = "AutoLogin.wba";
    private const string GuestProfileName = "Guest";

    private static WBProfileManager m_instance = null;

    private WBProfile m_currentProfile = null;

    private WBProfileManager()
    {
    }

    public static WBProfileManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new WBProfileManager();
            }
            return m_instance;
        }
    }

    public WBProfile CurrentProfile
    {
        get { return m_currentProfile; }
        set { m_currentProfile = value; }
    }

    #region Loading

    /// <summary>
    /// Makes current the profile of the account last logged in, or else the local profile.
    /// False when the device holds neither (a profile is to be created).
    /// </summary>
    public bool InitLoadProfile()
    {
        WBProfile profile = null;
        string lastProfileUsed = GetLastProfileUsed();
        if (!string.IsNullOrEmpty(lastProfileUsed))
        {
            profile = LoadProfile(lastProfileUsed);
        }
        if (profile == null)
        {
            profile = GetLocalProfile();
        }
        if (profile != null)
        {
            LoadProfile(profile);
        }
        return m_currentProfile != null;
    }

    /// <summary>
    /// The saved profile of an account (by its email); null when none is kept.
    /// </summary>
    public WBProfile LoadProfile(string profileName)
    {
        return ReadProfile(GetNetworkProfileFilePath(profileName));
    }

    /// <summary>
    /// The profile becomes the current one.
    /// </summary>
    public void LoadProfile(WBProfile profile)
    {
        m_currentProfile = profile;
    }

    /// <summary>
    /// The offline profile of the device, or null.
    /// </summary>
    public WBProfile GetLocalProfile()
    {
        return ReadProfile(GetLocalProfileFilePath());
    }

    /// <summary>
    /// The guest is the device's offline profile: null until one was created.
    /// </summary>
    public WBProfile GetGuestProfileIfExists()
    {
        return GetLocalProfile();
    }

    public string GetLastProfileUsed()
    {
        return PlayerPrefs.GetString(LastProfileUsedKey, string.Empty);
    }

    public void SetLastProfileUsed(string profileName)
    {
        PlayerPrefs.SetString(LastProfileUsedKey, profileName);
    }

    #endregion

    #region Creation

    /// <summary>
    /// Makes and saves the offline profile, named Guest, unless the device already holds one,
    /// which is then given back as it is.
    /// </summary>
    public WBProfile CreateGuestProfile()
    {
        WBProfile profile = GetLocalProfile();
        if (profile == null)
        {
            profile = NewProfile(WBProfile.WBProfileType.Local);
            profile.ProfileName = GuestProfileName;
            WriteProfile(profile, GetLocalProfileFilePath());
        }
        return profile;
    }

    /// <summary>
    /// A new offline profile with the player's name and country (not saved yet).
    /// </summary>
    public WBProfile CreateLocalProfile(string profileName, int country)
    {
        WBProfile profile = NewProfile(WBProfile.WBProfileType.Local);
        profile.ProfileName = profileName;
        profile.Country = country;
        return profile;
    }

    /// <summary>
    /// The profile of an account just registered (not saved yet).
    /// </summary>
    public WBProfile CreateRegisteredProfile(string email, string nickname)
    {
        WBProfile profile = NewProfile(WBProfile.WBProfileType.Network);
        profile.Email = email;
        profile.ProfileName = nickname;
        return profile;
    }

    /// <summary>
    /// The profile of an account just registered, carrying everything of the profile played
    /// until then: country, preferences, experience, grade and progress.
    /// </summary>
    public WBProfile CreateRegisteredProfile(string email, string nickname, WBProfile previousProfile)
    {
        WBProfile profile = CreateRegisteredProfile(email, nickname);
        profile.Country = previousProfile.Country;
        profile.Camera3D = previousProfile.Camera3D;
        profile.Popup = previousProfile.Popup;
        profile.WidgetTerrain = previousProfile.WidgetTerrain;
        profile.Grid = previousProfile.Grid;
        profile.Objectives = previousProfile.Objectives;
        profile.MusicVolume = previousProfile.MusicVolume;
        profile.EffectVolume = previousProfile.EffectVolume;
        profile.Xp = previousProfile.Xp;
        profile.Grade = previousProfile.Grade;
        profile.ReviewAsked = previousProfile.ReviewAsked;
        profile.MergeProfile(previousProfile);
        return profile;
    }

    #endregion

    #region Saving

    /// <summary>
    /// Writes the current profile, with the sound volumes of the settings.
    /// </summary>
    public void SaveCurrentProfile()
    {
        if (m_currentProfile == null)
        {
            return;
        }
        m_currentProfile.MusicVolume = PlayerPrefs.GetInt("com.warsandbattles.MusicVolume", (int)AmbientSound.DEFAULT_MUSIC_VOLUME);
        m_currentProfile.EffectVolume = PlayerPrefs.GetInt("com.warsandbattles.EffectVolume", (int)AmbientSound.DEFAULT_EFFECT_VOLUME);
        SaveProfile(m_currentProfile);
    }

    /// <summary>
    /// The account's details changed on the server: the profile takes them and is saved under its
    /// (possibly new) email. A new password (confirmed) is saved for the next login.
    /// </summary>
    public void UpdateProfile(WBProfile profile, string email, int country, string pseudo, string oldPassword, string newPassword, string confirmPassword)
    {
        string previousEmail = profile.Email;
        if (!string.IsNullOrEmpty(email))
        {
            profile.Email = email;
        }
        if (!string.IsNullOrEmpty(pseudo))
        {
            profile.ProfileName = pseudo;
        }
        profile.Country = country;

        if (!string.IsNullOrEmpty(newPassword) && newPassword == confirmPassword)
        {
            SavePassword(profile.Email, newPassword);
        }
        if (GetLastProfileUsed() == previousEmail)
        {
            SetLastProfileUsed(profile.Email);
        }
        SaveProfile(profile);
    }

    #endregion

    #region Login data

    public void SavePassword(string email, string password)
    {
        PlayerPrefs.SetString(PasswordKeyPrefix + email, password);
    }

    /// <summary>
    /// The password last saved for the account; empty when none.
    /// </summary>
    public string GetPasswordSaved(string email)
    {
        return PlayerPrefs.GetString(PasswordKeyPrefix + email, string.Empty);
    }

    /// <summary>
    /// Keeps the data the server gave for logging in again without a password.
    /// </summary>
    public void CreateAutomaticLoginFile(byte[] encrypted)
    {
        FileManager.Instance.CreateDirectory(FileManager.Instance.GetMultiplayerSavePath());
        File.WriteAllBytes(GetAutomaticLoginFilePath(), encrypted);
    }

    /// <summary>
    /// The automatic login data, or null when none is kept.
    /// </summary>
    public byte[] GetAutoLogInfo()
    {
        string path = GetAutomaticLoginFilePath();
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }

    public void DeleteAutomaticLoginFile()
    {
        string path = GetAutomaticLoginFilePath();
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// A profile with the preferences' defaults: 3D camera, terrain widget and pop-ups on, the
    /// default volumes.
    /// </summary>
    private WBProfile NewProfile(WBProfile.WBProfileType profileType)
    {
        WBProfile profile = new WBProfile(profileType);
        profile.Camera3D = true;
        profile.Popup = true;
        profile.WidgetTerrain = true;
        profile.MusicVolume = (int)AmbientSound.DEFAULT_MUSIC_VOLUME;
        profile.EffectVolume = (int)AmbientSound.DEFAULT_EFFECT_VOLUME;
        return profile;
    }

    private void SaveProfile(WBProfile profile)
    {
        if (profile.ProfileType == WBProfile.WBProfileType.Local)
        {
            WriteProfile(profile, GetLocalProfileFilePath());
        }
        else
        {
            WriteProfile(profile, GetNetworkProfileFilePath(profile.Email));
        }
    }

    private string GetLocalProfileFilePath()
    {
        return FileManager.Instance.GetLocalProfilePath() + WBProfile.LocalProfileName;
    }

    private string GetNetworkProfileFilePath(string email)
    {
        return FileManager.Instance.GetMultiplayerSavePath() + email + FilePathing.ProfileExt;
    }

    private string GetAutomaticLoginFilePath()
    {
        return FileManager.Instance.GetMultiplayerSavePath() + AutomaticLoginFileName;
    }

    private void WriteProfile(WBProfile profile, string path)
    {
        FileManager.Instance.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, WBCustomTypes.SerializeWBProfile(profile));
    }

    /// <summary>
    /// Null when the file is missing or unreadable (logged).
    /// </summary>
    private WBProfile ReadProfile(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        try
        {
            return WBCustomTypes.DeserializeWBProfile(File.ReadAllBytes(path)) as WBProfile;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("WBProfileManager> Unreadable profile " + path + ": " + e.Message);
            return null;
        }
    }

    #endregion
}
