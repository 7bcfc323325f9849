/*
 * Debug cheat that clears popups and loads the ShowRoom scene on an empty room, passing the typed
 * filter (default "lrs001") as a scene parameter.
 */
using FluxCore;
using UnityEngine;

public sealed class ShowRoomCheat : CheatEntityBase
{
    public ShowRoomCheat() : base("Show Room")
    {
    }

    protected override void BuildCheatActions()
    {
        cheatActions["FilterByName"] = new CheatAction((string v) =>
        {
            // Clearing first keeps parameters from an earlier scene load out of this one.
            GameManager.Instance.CleanSceneParameters();
            GameManager.Instance.AddSceneParameter("FilterValue", v);
            GameManager.Instance.AddSceneParameter("CheatPopUpScene", "EmptyRoom");
            HouseManager.Instance.ActiveRoomFilename = "EmptyRoom";

            PopUpManager.Instance.ClearAllPopUps();

            GameManager.Instance.LoadNextScene("ShowRoom", false, "DefaultLoading"); 
        }, UIInput.Validation.None, "lrs001");
    }
}
