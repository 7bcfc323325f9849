/*
 * Upgrade step for 0.8.0, run as a coroutine, that converts stored quest data to the new state and
 * type fields and then resets most local state. The steps run in order: remap and sync quest data,
 * wait for the asset cache and clear it, delete everything under the persistent data path, wipe
 * PlayerPrefs except the identifiers and level, then rewrite the first-time JSON files and set
 * overrideLocalData before calling success.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.utils;

public class VersionPatch_0_8_0 : VersionPatchBase
{
    static Version version = new Version("0.8.0");
    public override Version PatchVersion
    {
        get { return version; }
    }

    public override IEnumerator UpdateRoutine(Action success)
    {
        #region Data Upgrade

        // quest state
        Dictionary<int, int> stateMap = new Dictionary<int, int>
        {
            {1, (int) QuestStateType.Ready},
            {2, (int) QuestStateType.New},
            {3, (int) QuestStateType.Active},
            {4, (int) QuestStateType.Progress},
            {5, (int) QuestStateType.Expired},
            {6, (int) QuestStateType.RewardExpired},
            {7, (int) QuestStateType.Finished}
        };
        var fluxData = DataManager.Instance.GetFluxData<FluxQuestsData>("Quests");
        if (fluxData != null)
        {
            foreach (FluxQuestItemData quest in fluxData.Quests.Values)
            {
                // Old numeric states 1 to 7 are translated through stateMap, so a stored 3 becomes
                // (int)QuestStateType.Active; any other value is logged and left as it was.
                if (stateMap.ContainsKey(quest.QuestState))
                {
                    quest.QuestState = stateMap[quest.QuestState];
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Unexpected quest state, id ", quest.Id, " state ", quest.QuestState), LogPriority.DEBUG, null, null);
                }

                // The type and task states are migrated from their obsolete fields whether or not
                // the state mapping succeeded.
                quest.QuestType = quest.TypeObsolete;

                foreach (FluxTaskItemData task in quest.Tasks)
                {
                    // An IsCompletedObsolete of 0 means Ready; any other value counts as
                    // Completed.
                    task.TaskState = task.IsCompletedObsolete == 0 ? (int) TaskStateType.Ready : (int) TaskStateType.Completed;
                }
            }
        }
        DataManager.Instance.SyncFluxData("Quests", fluxData);

        #endregion

        #region Clear Cache

        yield return new WaitUntil(() => Caching.ready);
        Caching.CleanCache();

        #endregion

        #region Clear Local Data

        var dirInfo = new DirectoryInfo(Application.persistentDataPath);
        foreach (FileInfo file in dirInfo.GetFiles())
        {
            file.Delete();
        }
        foreach (DirectoryInfo subDirectory in dirInfo.GetDirectories())
        {
            subDirectory.Delete(true);
        }
        #endregion
        #region Clear Preferences

        // Both identifiers and the level are read before DeleteAll so they survive the wipe; the
        // level falls back to 1 when unset.
        var uniqueIdentifier = PlayerPrefs.GetString("FluxUniqueIdentifier");
        var deviceIdentifier = PlayerPrefs.GetString("DeviceUniqueIdentifier");
        var level = PlayerPrefs.GetInt("Level", 1);

        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetString("FluxUniqueIdentifier", uniqueIdentifier);
        PlayerPrefs.SetString("DeviceUniqueIdentifier", deviceIdentifier);

        PlayerPrefs.SetInt("FirstCustomization", 1);
        PlayerPrefs.SetInt("FirstInstall", 1);
        PlayerPrefs.SetInt("Level", level);

        PlayerPrefs.Save();
        #endregion
        #region Rewrite Initial Data
        var xmlFolder = FluxUtils.stringArrayToString(Application.persistentDataPath, "/XML/");
        // The folder is created again because the cleanup above removed everything under
        // persistentDataPath; each FirstTimeLoad resource is cast to TextAsset and written under
        // its resource name plus .json.
        Directory.CreateDirectory(xmlFolder);
        foreach (var resource in Resources.LoadAll("FirstTimeLoad"))
        {
            File.WriteAllText(FluxUtils.stringArrayToString(xmlFolder, resource.name, ".json"), ((TextAsset) resource).text);
        }
        DataManager.Instance.overrideLocalData = true;
        #endregion

        yield return null;
        success();
    }

    #region Obsolete States

    enum QuestStateType_pre_0_8_0
    {
        Ready = 1,
        New = 2,
        Active = 3,
        Progress = 4,
        Expired = 5,
        RewardExpired = 6,
        Finished = 7,
    }

    #endregion
}
