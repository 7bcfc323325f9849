namespace com.calnero.xml
{
    /// <summary>
    /// A sprite by the atlas that holds it and its name in that atlas.
    /// </summary>
    public class SpritePath
    {
        public string AtlasName;
        public string SpriteName;

        /// <summary>
        /// A parameterless constructor lets XmlSerializer create the object before setting its
        /// fields.
        /// </summary>
        public SpritePath()
        {
        }

        public SpritePath(string atlasName, string spriteName)
        {
            AtlasName = atlasName;
            SpriteName = spriteName;
        }
    }
}
