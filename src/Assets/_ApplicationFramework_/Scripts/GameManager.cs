using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game as a whole: reads the game settings (the Settings collection) and the materials, loads the start
/// scene once every manager is ready, changes scenes with the parameters the next scene reads and keeps their
/// history, holds the state of play (GameStateKeys) and knows whether this is the first install and whether
/// cheats are on.
/// </summary>
public class GameManager : ManagerBase<GameManager>
{
    private const string InstalledPrefsKey = "FirstInstall";
    private const string CheatActivePrefsKey = "CheatActive";
    private const string LoadingScreenFolder = "Prefabs/Loading/";

    public string startSceneName = "3DRoom";

    public SettingCollection settingCollection;

    public MaterialInfoCollection materialInfoCollection;

    public event Action<GameStateKeys> StateChanged;

    private readonly Dictionary<string, object> sceneParameters = new Dictionary<string, object>();
    private SceneHistory sceneHistory = new SceneHistory();
    private GameObject loadingScreen;
    private int isFirstInstall = -1;

    public GameStateKeys GameState { get; private set; }

    public bool IsSceneChanging { get; private set; }

    public bool IsCheatActive { get; private set; }

    public bool IsDebugBuild
    {
        get { return Debug.isDebugBuild; }
    }

    public static bool IsActiveScene(string sceneName)
    {
        return SceneManager.GetActiveScene().name == sceneName;
    }

    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        Init();
    }

    protected override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnDestroy();
    }

    public override IEnumerator InitializeManager()
    {
        IsFirstInstall();
        IsCheatActive = PlayerPrefs.GetInt(CheatActivePrefsKey, 0) == 1;

        int collectionsToRead = 2;
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<SettingCollection>("Settings", collection =>
        {
            settingCollection = collection ?? new SettingCollection();
            PushNotificationHelper.Instance.SetPostAvailable(GetGameSettingBool(Constants.GAMESETTING_ENABLE_AUTONOTIFICATION));
            collectionsToRead--;
        });
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<MaterialInfoCollection>("Materials", collection =>
        {
            materialInfoCollection = collection;
            collectionsToRead--;
        });
        yield return new WaitUntil(() => collectionsToRead == 0);

        SetManagerReady();

        StartCoroutine(LoadStartScene());
    }

    /// <summary>
    /// Once every manager (the objects tagged "Manager") is ready, the start scene is loaded.
    /// </summary>
    private IEnumerator LoadStartScene()
    {
        yield return new WaitUntil(AreAllManagersReady);
        // the start scene may still be chosen in the frame the managers became ready
        yield return null;
        LoadNextScene(startSceneName, false);
    }

    private static bool AreAllManagersReady()
    {
        foreach (GameObject managerObject in GameObject.FindGameObjectsWithTag("Manager"))
        {
            foreach (IManager manager in managerObject.GetComponents<IManager>())
            {
                if (!manager.IsReady())
                {
                    return false;
                }
            }
        }
        return true;
    }

    #region First install and cheats

    /// <summary>
    /// True through the whole first run on this device (a fresh data folder), false on every later run.
    /// </summary>
    public bool IsFirstInstall()
    {
        if (isFirstInstall < 0)
        {
            isFirstInstall = PlayerPrefs.HasKey(InstalledPrefsKey) ? 0 : 1;
            PlayerPrefs.SetInt(InstalledPrefsKey, 1);
            PlayerPrefs.Save();
        }
        return isFirstInstall == 1;
    }

    /// <summary>
    /// Cheats come on when the key given (a name the player types) is the game's cheat key; saved, they stay on.
    /// </summary>
    public void ActivateCheat(string key, bool save)
    {
        string cheatKey = GetGameSettingString("CheatKey");
        if (string.IsNullOrEmpty(cheatKey) || key != cheatKey)
        {
            return;
        }
        IsCheatActive = true;
        SingletonComponent<LogManager>.Instance.log("Cheats activated", LogPriority.High, "GameManager", "ActivateCheat");
        if (save)
        {
            PlayerPrefs.SetInt(CheatActivePrefsKey, 1);
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region Game state

    public void ChangeGameState(GameStateKeys state)
    {
        if (GameState == state)
        {
            return;
        }
        GameState = state;
        if (StateChanged != null)
        {
            StateChanged(state);
        }
    }

    #endregion

    #region Scene parameters

    public void AddSceneParameter(string key, object value)
    {
        sceneParameters[key] = value;
    }

    public T GetSceneParameter<T>(string key)
    {
        object value;
        if (sceneParameters.TryGetValue(key, out value) && value is T)
        {
            return (T)value;
        }
        return default(T);
    }

    public void RemoveSceneParameter(string key)
    {
        sceneParameters.Remove(key);
    }

    public bool DoesSceneParameterExists(string key)
    {
        return sceneParameters.ContainsKey(key);
    }

    public void CleanSceneParameters()
    {
        sceneParameters.Clear();
    }

    #endregion

    #region Scenes

    /// <summary>
    /// Loads the scene, with the scene parameters set so far (cleaned first if asked), behind the loading screen
    /// named, and records it in the scene history. The character leaves the old scene with it kept (the next scene
    /// brings it in again).
    /// </summary>
    public void LoadNextScene(string sceneName, bool cleanSceneParameters = false, string loadingScreenName = "DefaultLoading")
    {
        if (cleanSceneParameters)
        {
            CleanSceneParameters();
        }
        sceneHistory = sceneHistory.PushSceneHistory(sceneName, sceneParameters);

        SingletonComponent<LogManager>.Instance.log("Loading scene " + sceneName, LogPriority.Normal, "GameManager", "LoadNextScene");
        OnSceneChange(true);
        if (CharacterManager.IsManagerActive())
        {
            ManagerBase<CharacterManager>.Instance.DetachCharacterFromParent();
        }
        LoadingAppear(loadingScreenName);
        LoadingScreenUI loadingScreenUI = loadingScreen != null ? loadingScreen.GetComponent<LoadingScreenUI>() : null;
        if (loadingScreenUI != null)
        {
            loadingScreenUI.LoadNextLevel(sceneName);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// Shows the loading screen (Resources/Prefabs/Loading/name), which loads the next scene and removes itself.
    /// </summary>
    public void LoadingAppear(string loadingScreenName = "DefaultLoading")
    {
        if (loadingScreen != null)
        {
            return;
        }
        GameObject prefab = Resources.Load<GameObject>(LoadingScreenFolder + loadingScreenName);
        if (prefab != null)
        {
            loadingScreen = Instantiate(prefab);
            DontDestroyOnLoad(loadingScreen);
        }
    }

    public void OnSceneChange(bool isChanging)
    {
        IsSceneChanging = isChanging;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // a loading screen stays until its LoadingScreenUI removes it, which ends the scene change
        if (loadingScreen == null)
        {
            OnSceneChange(false);
        }
    }

    public SceneHistory GetCurrentSceneHistory()
    {
        return sceneHistory;
    }

    /// <summary>
    /// The scene loaded depth scenes ago (0: the current one), or null beyond the history kept.
    /// </summary>
    public SceneHistory GetPreviousSceneHistory(int depth)
    {
        return sceneHistory.GetSceneHistoryWithDepth(depth);
    }

    #endregion

    #region Settings

    private Setting GetSetting(string key)
    {
        Setting setting = settingCollection != null ? settingCollection.SettingList.Find(s => s.Key == key) : null;
        if (setting == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No game setting " + key, LogPriority.High, "GameManager", "GetSetting");
        }
        return setting;
    }

    public string GetGameSettingString(string key)
    {
        Setting setting = GetSetting(key);
        return setting != null ? setting.Value : string.Empty;
    }

    public bool GetGameSettingBool(string key, bool defaultValue = false)
    {
        Setting setting = GetSetting(key);
        bool value;
        return setting != null && bool.TryParse(setting.Value, out value) ? value : defaultValue;
    }

    public int GetGameSettingInt(string key)
    {
        int value;
        if (settingCollection != null && settingCollection.CachedIntDictionary.TryGetValue(key, out value))
        {
            return value;
        }
        Setting setting = GetSetting(key);
        if (setting == null || !int.TryParse(setting.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return 0;
        }
        settingCollection.CachedIntDictionary[key] = value;
        return value;
    }

    public float GetGameSettingFloat(string key)
    {
        float value;
        if (settingCollection != null && settingCollection.CachedFloatDictionary.TryGetValue(key, out value))
        {
            return value;
        }
        Setting setting = GetSetting(key);
        if (setting == null || !float.TryParse(setting.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return 0f;
        }
        settingCollection.CachedFloatDictionary[key] = value;
        return value;
    }

    public bool IsFbFriendInviteDefaultSelected()
    {
        return GetGameSettingBool("FbFriendInviteDefaultSelected", true);
    }

    /// <summary>
    /// The price in Funbucks of ending a skill item's cooldown now: a price per started minute left.
    /// </summary>
    public int GetSkillItemCooldownResetCost(int secondsLeft)
    {
        if (secondsLeft <= 0)
        {
            return 0;
        }
        return Mathf.CeilToInt(secondsLeft / 60f) * GetGameSettingInt("SkillItemCooldownResetCostPerMinute");
    }

    #endregion
}
