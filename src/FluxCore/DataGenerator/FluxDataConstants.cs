/*
 * Names every player data document with the type its JSON is read into, and holds one shared table
 * of syncers. A type here fits DataSyncer.LoadDataAsync(Type, ...), which makes a new instance
 * when the player has no such document. The eleven room documents, Room1 to Room11, all read into
 * FluxRoomData, so only the name tells them apart.
 */
using System;
using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's data documents: the name and type of each one the DataManager loads at start, and the syncer
    /// of each document in use.
    /// </summary>
    public static class FluxDataConstants
    {
        /// <summary>
        /// Keys are ordinal, case-sensitive strings and must match the names used elsewhere, such
        /// as FluxMetaDataType's Common, CharacterParts and Room1.
        /// </summary>
        public static readonly Dictionary<string, Type> documentTypes = new Dictionary<string, Type>
        {
            { "Common", typeof(FluxCommonData) },
            { "AppInfo", typeof(FluxAppInfoData) },
            { "Storage", typeof(FluxStorageData) },
            { "PlayerStorageCapacities", typeof(FluxPlayerStorageCapacitiesData) },
            { "CharacterParts", typeof(FluxCharacterPartsData) },
            { "Items", typeof(FluxItemsData) },
            { "Needs", typeof(FluxNeedsData) },
            { "SkillInfos", typeof(FluxSkillInfosData) },
            { "SkillItems", typeof(FluxSkillItemsData) },
            { "Quests", typeof(FluxQuestsData) },
            { "RelationInfos", typeof(FluxRelationInfosData) },
            { "Celebrity", typeof(FluxCelebrityData) },
            { "Room1", typeof(FluxRoomData) },
            { "Room2", typeof(FluxRoomData) },
            { "Room3", typeof(FluxRoomData) },
            { "Room4", typeof(FluxRoomData) },
            { "Room5", typeof(FluxRoomData) },
            { "Room6", typeof(FluxRoomData) },
            { "Room7", typeof(FluxRoomData) },
            { "Room8", typeof(FluxRoomData) },
            { "Room9", typeof(FluxRoomData) },
            { "Room10", typeof(FluxRoomData) },
            { "Room11", typeof(FluxRoomData) }
        };

        /// <summary>
        /// Only the reference is read-only: the dictionary starts empty, can be added to, and is
        /// one table shared by every caller.
        /// </summary>
        public static readonly Dictionary<string, DataSyncer> dataSyncers = new Dictionary<string, DataSyncer>();
    }
}
