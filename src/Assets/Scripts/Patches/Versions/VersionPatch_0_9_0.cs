/*
 * Version patch for 0.9.0 that records in the Common data each listed room whose stored data has a
 * display name and is not yet unlocked. It then syncs Common and removes the LastUnlockedRoom and
 * LastUnlockedGarden preferences before calling success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore.DataGenerator;
using UnityEngine;
using com.calnero.utils;

public class VersionPatch_0_9_0 : VersionPatchBase
{
    static Version version = new Version("0.9.0");
    public override Version PatchVersion
    {
        get { return version; }
    }

    public override IEnumerator UpdateRoutine(Action success)
    {
        var roomNames = new List<string>
        {
            "Room1",
            "Room1",
            "Room2",
            "Room3",
            "Room4",
            "Room5",
            "Room6",
            "Room7",
            "Room8",
            "Room9",
            "Room10",
            "Room11",
        };
        var cd = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        foreach (var roomName in roomNames)
        {
            var room = DataManager.Instance.GetFluxData<FluxRoomData>(roomName);
            // The ContainsKey check leaves rooms that are already unlocked untouched and stops Add
            // from throwing on a name seen before.
            if(room != null && !string.IsNullOrEmpty(room.DisplayName) && !cd.UnlockedRooms.ContainsKey(roomName))
                cd.UnlockedRooms.Add(roomName, new FluxUnlockedRoomInfoData {RoomName = roomName, RoomType = GetRoomType(roomName).ToString()});
        }
        DataManager.Instance.SyncFluxData("Common", cd);
        if(PlayerPrefs.HasKey("LastUnlockedRoom"))
            PlayerPrefs.DeleteKey("LastUnlockedRoom");
        if(PlayerPrefs.HasKey("LastUnlockedGarden"))
            PlayerPrefs.DeleteKey("LastUnlockedGarden");

        yield return null;
        success();
    }

    private RoomType GetRoomType(string roomFileName)
    {
        // Only Room10 and Room11 count as rooms; every other name, such as Room3, is classed as a
        // garden.
        if (roomFileName == "Room10" || roomFileName == "Room11") return RoomType.Room;
        return RoomType.Garden;
    }
}
