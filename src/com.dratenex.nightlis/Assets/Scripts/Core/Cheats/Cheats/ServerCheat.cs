/*
 * Provides two debug cheats for where game assets and XML data are loaded from. "Display" shows
 * the current asset source, custom address and XML source in an info popup. "Change" gets one
 * action per ServerSourceAddress value. Choosing a source syncs all data, then restarts the game
 * with a cache clean, and the restart's post-process step deletes saved JSON files and PlayerPrefs
 * before it writes the new source choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore.DataGenerator;

public class ServerCheat : CheatWithTarget<string>
{
    /// <summary>
    /// The action name is also the target string, so each instance is identified by "Display" or
    /// "Change".
    /// </summary>
    public ServerCheat(string cheatAction) : base(cheatAction, cheatAction) { }

    public static List<CheatEntityBase> CreateCheatList()
    {
        return new List<CheatEntityBase>()
        {
            new ServerCheat("Display"),
            new ServerCheat("Change"),
        };
    }

    protected override void BuildCheatActions()
    {
        // Any name other than "Change" falls through to the Display branch.
        if (CheatName == "Change")
        {
            foreach (ServerSourceAddress sourceType in Enum.GetValues(typeof(ServerSourceAddress)).Cast<ServerSourceAddress>())
            {
                GenerateCheatAction(sourceType);
            }
        }
        else
        {
            // Display ignores its input, and the custom address is appended only when the asset
            // source is CustomAddress, e.g. "AssetSource= CustomAddress: " followed by the
            // address.
            cheatActions["Display"] = new CheatActionWithoutInput((string v) =>
            {
                PopUpManager.Instance.CreatePopUp(
                    nameof(InfoPopUp),
                    new PopUpMeta
                    {
                        Data = new InfoPopUp.PopUpData
                        {
                            Message =   "AssetSource= " + AssetBundleManager.Instance.AssetSource +
                                        (AssetBundleManager.Instance.AssetSource == ServerSourceAddress.CustomAddress ? ": " + AssetBundleManager.Instance.AssetCustomSourceAddress : string.Empty) + "\n" +
                                        "XMLSource= " + AssetBundleManager.Instance.XmlSource,
                        }
                    }
                );
            });
        }
    }

    void GenerateCheatAction(ServerSourceAddress sAddress)
    {
        // Actions are keyed by the enum name. Only CustomAddress takes the typed input as its
        // address; other sources pass the currently stored custom address, so it is written back
        // unchanged.
        cheatActions[sAddress.ToString()] = new CheatActionWithoutInput((string v) =>
        {
            SetSource(sAddress, sAddress == ServerSourceAddress.CustomAddress ?
                v :
                    AssetBundleManager.Instance.AssetCustomSourceAddress);
        });
    }

    void SetSource(ServerSourceAddress sourceType, string customAddress)
    {
        DataManager.Instance.SyncAllData(true, () =>
        {
            RestartGame.Restart(new RestartGame.Options
            {
                CleanCache = true,

                PostProcess = () =>
                {
                    var path = Application.persistentDataPath;

                    // Every .json file under persistentDataPath is deleted, including those in
                    // subfolders.
                    string[] jsonFiles = System.IO.Directory.GetFiles(path, "*.json", System.IO.SearchOption.AllDirectories);

                    foreach (var jsonFile in jsonFiles)
                    {
                        System.IO.File.Delete(jsonFile);
                    }

                    // PlayerPrefs are cleared first, so the two keys written next are the only
                    // ones left afterwards.
                    PlayerPrefs.DeleteAll();
                    PlayerPrefs.SetString("ServerAddressType", sourceType.ToString());
                    PlayerPrefs.SetString("CustomServerAddress", customAddress);
                    PlayerPrefs.Save();
                }
            });
        }, 1f);
    }
}
