/*
 * Either loads an empty 3D room of a chosen width, or saves the active room's definition under a
 * name built from the input.
 */
using UnityEngine;

public sealed class EmptyRoomCheat : CheatEntityBase
{
    public EmptyRoomCheat() : base("Empty Room") {}

    protected override void BuildCheatActions()
    {
        cheatActions["New"] = new CheatAction((v) =>
        {
            var m = 0;
            // Unparseable text is ignored without any message. The value is made positive and
            // clamped to 10..100, so "-5" becomes 10 and "250" becomes 100.
            if (int.TryParse(v, out m))
            {
                m = Mathf.Abs(m);
                m = Mathf.Clamp(m, 10, 100);
                // Old scene parameters are cleared first, so only these two reach the next scene.
                ManagerBase<GameManager>.Instance.CleanSceneParameters();
                ManagerBase<GameManager>.Instance.AddSceneParameter("RoomWidth", m.ToString());
                ManagerBase<GameManager>.Instance.AddSceneParameter("CheatPopUpScene", "EmptyRoom");

                ManagerBase<HouseManager>.Instance.ActiveRoomFilename = "EmptyRoom";

                ManagerBase<PopUpManager>.Instance.ClearAllPopUps();
                ManagerBase<GameManager>.Instance.LoadNextScene("3DRoom", false, "DefaultLoading");
            }
        }, UIInput.Validation.Integer, "10");

        cheatActions["Save"] = new CheatAction((v) =>
        {
            var rm = ManagerBase<HouseManager>.Instance.activeRoomController;
            // If there is no active room, nothing is saved.
            if (rm != null)
            {
                rm.roomName = "NewRoom_" + v;
                ManagerBase<HouseManager>.Instance.UpdateRoomDefinitionXML();
            }
        }, UIInput.Validation.Alphanumeric, "Test");
    }
}
