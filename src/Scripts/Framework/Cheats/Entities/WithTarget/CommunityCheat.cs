/*
 * Provides a "Refresh" cheat that takes a community id as text and asks the community manager to
 * join that community.
 */
using FluxCore;
using UnityEngine;

public sealed class CommunityCheat : CheatEntityBase
{

    public CommunityCheat() : base("Community") {}

    protected override void BuildCheatActions()
    {
        cheatActions["Refresh"] = new CheatAction((v) =>
                                                            {
                                                                // int.Parse throws on text that is not an integer,
                                                                // and a negative id such as "-12" is used as 12.
                                                                int communityID = int.Parse(v);
                                                                communityID = Mathf.Abs(communityID);
                                                                SingletonComponent<CommunityManager>.Instance.JoinCommunity(communityID, null);
                                                            }, UIInput.Validation.Integer, "0");
    }
}
