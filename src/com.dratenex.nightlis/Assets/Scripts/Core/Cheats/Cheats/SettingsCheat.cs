/*
 * Turns game settings whose key starts with "Enable" into cheats. Each cheat has Activate and
 * Deactivate actions that write "True" or "False" into the in-memory setting list. For RateUs and
 * AutoNotification, the value is then read back from GameManager and pushed to the matching
 * manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SettingsCheat : CheatWithTarget<string>
{
    public SettingsCheat(string cheatAction) : base(cheatAction, cheatAction) { }

    public static List<CheatEntityBase> CreateCheatList()
    {
        // Only settings whose key starts with "Enable" get a cheat.
        var settingsCheatList = ManagerBase<GameManager>.Instance.settingCollection.SettingList.FindAll(s => s.Key.StartsWith("Enable"));

        List<CheatEntityBase> settingsCheats = new List<CheatEntityBase>();

        foreach (var setting in settingsCheatList)
        {
            // The cheat is named from the key after TrimStart. The actions rebuild the key by
            // prefixing "Enable" again, so the name must equal the key without that prefix.
            settingsCheats.Add(new SettingsCheat(setting.Key.TrimStart("Enable")));
        }

        return settingsCheats;
    }

    protected override void BuildCheatActions()
    {
        cheatActions["Activate"] = new CheatActionWithoutInput((string v) =>
        {
            // Example: target "RateUs" gives the key "EnableRateUs", which the lookup and the
            // checks below both use.
            string settingsKey = "Enable" + targetObject;

            if (!string.IsNullOrEmpty(targetObject))
                ManagerBase<GameManager>.Instance.settingCollection.SettingList.Find(s => s.Key == settingsKey).Value = true.ToString();

            // The new value is read back through GetGameSettingBool, with false as the fallback,
            // rather than assumed, and is then handed to RateAppManager.SetActive.
            if (targetObject == "RateUs")
                RateAppManager.Instance.SetActive(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableRateUs", false));
            if (settingsKey == "EnableAutoNotification")
                PushNotificationHelper.Instance.SetPostAvailable(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableAutoNotification", false));
        });

        // Deactivate mirrors Activate but writes "False", and the same managers are refreshed
        // afterwards.
        cheatActions["Deactivate"] = new CheatActionWithoutInput((string v) =>
        {
            string settingsKey = "Enable" + targetObject;

            if (!string.IsNullOrEmpty(targetObject))
                ManagerBase<GameManager>.Instance.settingCollection.SettingList.Find(s => s.Key == settingsKey).Value = false.ToString();


            if (targetObject == "RateUs")
                RateAppManager.Instance.SetActive(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableRateUs", false));
            if (settingsKey == "EnableAutoNotification")
                PushNotificationHelper.Instance.SetPostAvailable(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableAutoNotification", false));
        });
    }
}
