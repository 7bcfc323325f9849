/*
 * Debug cheat with one action per hard-coded test room. Each action sets HouseManager's active
 * room filename and clears popups, without loading a scene.
 */
using FluxCore;
using System.Collections.Generic;
using UnityEngine;

public sealed class TestRoomCheat : CheatEntityBase
{
    List<string> testRoomList = new List<string>
    {
        "Test_Bedroom1",
        "Test_Bedroom2",
        "Test_Bathroom1",
        "Test_LivingRoom1"
    };
    public TestRoomCheat() : base("Test Room")
    {
    }

    protected override void BuildCheatActions()
    {
        for (int i = 0, n = testRoomList.Count; i < n; i++)
        {
            // The name is copied into a loop-local variable so each lambda captures its own room
            // name instead of the shared index.
            var roomName = testRoomList[i];
            cheatActions[roomName] = new CheatActionWithoutInput((v) =>
            {
                Debug.LogError("RoomName--> " + roomName);

                HouseManager.Instance.ActiveRoomFilename = roomName;
                PopUpManager.Instance.ClearAllPopUps();
            });
        }
    }
}
