namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Names of the player data documents asked of other players (see FluxDataConstants for all of them).
    /// </summary>
    public static class FluxMetaDataType
    {
        public const string Common = "Common";
        public const string CharacterParts = "CharacterParts";
        public const string Room1 = "Room1";
    }
}
