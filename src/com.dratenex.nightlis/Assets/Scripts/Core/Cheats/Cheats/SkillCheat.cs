/*
 * Builds one cheat per skill in SkillManager's container, named "Id-LocalizedName". Each cheat can
 * raise its skill by a typed amount or reset it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using com.calnero.localization;

public sealed class SkillCheat : CheatWithTarget<Skill>
{
    public SkillCheat(Skill skill) : base(skill, skill.Id + "-" + LocalizationManager.Instance.GetLocalizedString(skill.Name)) { }

    public static List<CheatEntityBase> CreateSkillCheatList()
    {
        // Aggregate only fills a fresh list in the container's order, and the result is cast to
        // the base type for the shared cheat list.
        return ManagerBase<SkillManager>.Instance.GetSkillContainer().SkillList.Aggregate(new List<SkillCheat>(), (accumulated, next) =>
        {
            accumulated.Add(new SkillCheat(next));
            return accumulated;
        }).Cast<CheatEntityBase>().ToList();
    }

    protected override void BuildCheatActions()
    {
        cheatActions["Increase"] = new CheatAction((v) =>
        {
            // int.Parse throws on text that is not an integer. Mathf.Abs then turns "-500" into
            // 500.
            int skillAmount = int.Parse(v);
            skillAmount = Mathf.Abs(skillAmount); // Skill amount shouldn't be negative.

            ManagerBase<SkillManager>.Instance.IncreaseSkill(targetObject.Id, skillAmount, 504020, 0);
        }, UIInput.Validation.Integer, "10000");

        cheatActions["Reset"] = new CheatActionWithoutInput((v) =>
        {
            ManagerBase<SkillManager>.Instance.ResetSkill(targetObject);
        });
    }
}
