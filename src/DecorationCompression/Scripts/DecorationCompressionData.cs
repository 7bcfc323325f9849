/*
 * XML-serializable record pairing a decoration name with its stored vertex fraction, plus a nested
 * Collection holding the list, loaded from and saved to XmlName by default through
 * XmlEditorSupport. Lookups return 1, the full mesh, when no entry matches, and UpdateCollection
 * writes each control's current fraction back by exact name, adding entries as needed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DecorationCompression
{
    using UnityEngine;

    public class DecorationCompressionData
    {
        [XmlElement("DecorationName")]
        public string decorationName;

        [XmlElement("VertexAmount")]
        public float vertexAmount;

        public class Collection
        {
            public const string XmlName = "DecorationCompressionDataCollection";

            [XmlElement("CompressionData")]
            public List<DecorationCompressionData> decorationCompressionDataList = new List<DecorationCompressionData>();


            public static Collection Load(string path = XmlName)
            {
                return XmlEditorSupport.LoadFromExternalUtil<Collection>(path);
            }

            public Collection Save(string path = XmlName, string forcePlatform = null, string quality = null)
            {
                XmlEditorSupport.SaveToExternalUtil(path, this, forcePlatform, quality);
                return this;
            }

            public float GetVertexCount(string decorationName)
            {
                var match = GetExactMatch(decorationName);
                // Find returns the first entry with that name, so with duplicate names only the
                // first is read.
                return match == null ? 1 : match.vertexAmount;
            }

            public float GetVertexCountOfContainsMatch(string decorationName)
            {
                var match = GetNameContainsMatch(decorationName);
                return match == null ? 1 : match.vertexAmount;
            }

            public Collection UpdateCollection(List<DecorationCompressionControl> dccList)
            {
                foreach (var dcc in dccList)
                {
                    // Upsert keyed on the decoration name: an existing entry gets the control's
                    // CurrentVertexPercentage and a new name is appended; e.g. two controls with
                    // the same new name add one entry, and the second one updates it.
                    var match = decorationCompressionDataList.Find(compressionData => compressionData.decorationName == dcc.Decoration.ItemInfo.Name);
                    if (match == null)
                    {
                        decorationCompressionDataList.Add(new DecorationCompressionData()
                        {
                            decorationName = dcc.Decoration.ItemInfo.Name,
                            vertexAmount = dcc.CurrentVertexPercentage
                        });
                    }
                    else
                    {
                        match.vertexAmount = dcc.CurrentVertexPercentage;
                    }
                }
                return this;
            }

            public DecorationCompressionData GetExactMatch(string decorationName)
            {
                return decorationCompressionDataList.Find(nextDcc => nextDcc.decorationName.Equals(decorationName));
            }

            public DecorationCompressionData GetNameContainsMatch(string decorationName)
            {
                // Matches a stored name that contains the argument: the query "tree" finds
                // "decoration_tree_01", taking the first such entry in list order.
                return decorationCompressionDataList.Find(nextDcc => nextDcc.decorationName.Contains(decorationName));
            }
        }
    }
}
