/*
 * Version patch for 0.9.1 that carries skill experience from the old Skills data into the newer
 * SkillInfos data. It loads the old data asynchronously, waits for its callback, then merges
 * cooking, logic, sports and music into SkillInfos, syncs it and calls success.
 */
using FluxCore;
using FluxCore.DataGenerator;
using System;
using System.Collections;
using UnityEngine;
using com.calnero.utils;

public class VersionPatch_0_9_1 : VersionPatchBase
{
    static Version version = new Version("0.9.1");
    FluxSkillInfosData newSkillData;
    public override Version PatchVersion
    {
        get { return version; }
    }

    public override IEnumerator UpdateRoutine(Action success)
    {
        // get data from old data
        var ds = new DataSyncer("Skills", FluxManager.Instance.client, 25);
        FluxSkillsData oldSkillsData = null;
        ds.LoadDataAsync<FluxSkillsData>((fsData) => { oldSkillsData = fsData; });
        // The callback only sets oldSkillsData, so the coroutine keeps waiting while that is still
        // null.
        yield return new WaitWhile(() => oldSkillsData == null);

        // load new data and override
        newSkillData = DataManager.Instance.GetFluxData<FluxSkillInfosData>("SkillInfos");
        if(newSkillData != null)
        {
            FixSkillData(SkillType.COOKING.ToString(), oldSkillsData.Cooking);
            FixSkillData(SkillType.LOGIC.ToString(), oldSkillsData.Logic);
            FixSkillData(SkillType.SPORTS.ToString(), oldSkillsData.Sports);
            FixSkillData(SkillType.MUSIC.ToString(), oldSkillsData.Music);
            DataManager.Instance.SyncFluxData("SkillInfos", newSkillData);
            success();
        }
    }

    private void FixSkillData(string skillKey, int oldExperience)
    {
        // Existing entries keep the larger experience, so 120 stored and 80 old stays 120; missing
        // keys get a new entry at level 1 with the old experience.
        if(newSkillData.SkillInfoDict.ContainsKey(skillKey))
        {
            var data = newSkillData.SkillInfoDict[skillKey];
            data.SkillExperience = Mathf.Max(data.SkillExperience, oldExperience);
        }
        else
        {
            newSkillData.SkillInfoDict.Add(skillKey, new FluxSkillInfoData() { SkillLevel = 1, SkillExperience = oldExperience });
        }
    }
}
