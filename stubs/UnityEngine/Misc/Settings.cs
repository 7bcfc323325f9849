// Stand-in for the Unity engine: quality settings and layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        // Unity's built-in layers keep their numbers. The project's own layers are set in its editor settings, which are not
        // part of the scripts, so each new name takes the next free user layer (8 to 31) the first time it is asked for.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int index = System.Array.IndexOf(names, layerName);
            if (index >= 0)
            {
                return index;
            }
            for (int i = 8; i < names.Length; i++)
            {
                if (names[i] == null)
                {
                    names[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
        }
    }
}
