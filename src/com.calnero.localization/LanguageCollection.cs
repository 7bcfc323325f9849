using System.Collections.Generic;
using System.Xml.Serialization;

namespace com.calnero.localization
{
    /// <summary>
    /// A language the game is translated into; its texts are in Resources/Xml/Localization_LanguageCode.xml.
    /// </summary>
    public class Language
    {
        [XmlAttribute("Id")]
        public int Id;

        [XmlAttribute("LanguageCode")]
        public string LanguageCode;

        [XmlAttribute("Name")]
        public string Name;

        /// <summary>
        /// The font (under Resources/Fonts) that the labels use for this language; none means the label's own font.
        /// </summary>
        [XmlAttribute("Font")]
        public string Font;
    }

    /// <summary>
    /// The languages of the game (Resources/Xml/Languages.xml).
    /// </summary>
    [XmlRoot("LanguageCollection")]
    public class LanguageCollection : IXMLCollection
    {
        [XmlAttribute("DefaultLanguage")]
        public string DefaultLanguage;

        [XmlElement("Language")]
        public List<Language> LanguageList = new List<Language>();

        public Language GetLanguage(string languageCode)
        {
            return LanguageList.Find(l => l.LanguageCode == languageCode);
        }

        public void PostRead()
        {
            if (string.IsNullOrEmpty(DefaultLanguage) && LanguageList.Count > 0)
            {
                DefaultLanguage = LanguageList[0].LanguageCode;
            }
        }
    }

    public class LocalizedText
    {
        [XmlAttribute("Key")]
        public string Key;

        [XmlAttribute("Value")]
        public string Value;
    }

    /// <summary>
    /// The texts of one language by key (Resources/Xml/Localization_LanguageCode.xml).
    /// </summary>
    [XmlRoot("LocalizationTable")]
    public class LocalizationTable : IXMLCollection
    {
        [XmlAttribute("LanguageCode")]
        public string LanguageCode;

        [XmlElement("Text")]
        public List<LocalizedText> TextList = new List<LocalizedText>();

        [XmlIgnore]
        public readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        public void PostRead()
        {
            Texts.Clear();
            foreach (LocalizedText text in TextList)
            {
                Texts[text.Key] = text.Value;
            }
        }
    }
}
