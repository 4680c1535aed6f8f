/*
 * Persists game settings and progress as Unity PlayerPrefs entries through static wrappers, so
 * callers pass key names rather than touching PlayerPrefs directly. Integers and strings go under
 * the public key constants, while audio volumes and language use private keys with their own
 * accessors. Object data is handed to PlayerPrefsSerializer under a caller-chosen key. All methods
 * share the one PlayerPrefs store, so writing the same key through two of them replaces the
 * earlier entry.
 */
using UnityEngine;

public class SaveMgr
{
    const string kBgmVolume = "bgm_volume";
    const string kSeVolume = "se_volume";
    const string kLanguage = "language";

    public const string kPurchaseMiss = "purchase_miss";

	#region Save PlayerPrefs (정수형)
	public const string kVibration = "vibration";
	public const string kGold = "gold";

	public static void DeleteAll()
	{
		// Clears every PlayerPrefs key, including volumes and language, so they fall back to their
		// defaults afterwards.
		PlayerPrefs.DeleteAll();
	}

	public static bool ExistValue(
		string key)
	{
		return PlayerPrefs.HasKey(key);
	}
    
	public static void SaveValue(
		string key,
		int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int LoadValue(
		string key)
	{
		// A missing key yields 0, which looks the same as a stored 0; call ExistValue first when
		// that difference matters.
		return PlayerPrefs.GetInt(key);
	}
    
	public static void DeleteValue(
		string key)
	{
		if(PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
    #endregion
    
    #region Save Value (문자열)
    public const string kAccountData = "accountData";
    public const string kCreatedData = "createdData";
    public const string kCharacter = "character";
    public const string kStage = "stage";
    public const string kDungeonEnemy = "dungeonEnemy";
    public const string kInventory = "inventory";
    public const string kQuest = "quest";
    public const string kCommander = "commander";
    public const string kExplore = "explore";
    public const string kRelic = "relic";
    public const string kEtc = "etc";
    public const string kEmblem = "emblem"; 

	public static void SaveString(
		string key,
		string value)
	{
		PlayerPrefs.SetString(key, value);
	}
    
	public static string LoadString(
		string key)
	{
		return PlayerPrefs.GetString(key);
	}
    #endregion
    
    #region
    public static float LoadBgmVolume()
    {
        // Without a stored value the volume defaults to full (1.0) rather than GetFloat's 0, so a
        // fresh install is not silent.
        if(!PlayerPrefs.HasKey(kBgmVolume))
        {
            return 1.0f;
        }
        else
        {
            return PlayerPrefs.GetFloat(kBgmVolume);
        }
    }

    public static void SaveBgmVolume(float value)
    {
        PlayerPrefs.SetFloat(kBgmVolume, value);
    }

    public static float LoadSeVolume()
    {
        if(!PlayerPrefs.HasKey(kSeVolume))
        {
            return 1.0f;
        }
        else
        {
            return PlayerPrefs.GetFloat(kSeVolume);
        }
    }

    public static void SaveSeVolume(float value)
    {
        PlayerPrefs.SetFloat(kSeVolume, value);
    }

    public static bool ExistLanguage()
    {
        return PlayerPrefs.HasKey(kLanguage);
    }

    public static void SaveLanguage(
        string language)
    {
        PlayerPrefs.SetString(kLanguage, language);
    }

    public static string LoadLanguage()
    {
        // Returns an empty string until SaveLanguage has run; ExistLanguage tells these two cases
        // apart.
        return PlayerPrefs.GetString(kLanguage);
    }

    public static T LoadClassData<T>(
		string key)
        where T : class
    {
        return PlayerPrefsSerializer.Load<T>(key);
    }
    public static void SaveClassData<T>(
        string key,
        T tClass)
        where T : class
    {
        PlayerPrefsSerializer.Save(key, tClass);
    }

    public static bool ExistExcelChecking(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void SaveExcelChecking(string key)
    {
        // ExistExcelChecking reads back only whether the key is present, so the stored 0 carries
        // no meaning.
        PlayerPrefs.SetInt(key, 0);
    }

    public static void DeleteExcelChecking(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
    #endregion
}
