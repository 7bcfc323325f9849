using System;
using com.calnero.xml;

namespace com.calnero.requirements
{
    /// <summary>
    /// One condition the player must meet to unlock something: a Type, the thing of that type it names (SubType: a
    /// skill, quest, item or relation level id) and the amount or level it asks for (Value). The RequirementBase for
    /// its type, found by RequirementController, checks it.
    /// </summary>
    public class Requirement : IComparable<Requirement>
    {
        public RequirementType Type;
        public int SubType;
        public int Value;

        private static readonly RequirementController controller = new RequirementController();

        public Requirement()
        {
        }

        public Requirement(RequirementType type, int subType, int value)
        {
            Type = type;
            SubType = subType;
            Value = value;
        }

        public bool CheckRequirement()
        {
            return controller.CheckRequirement(this);
        }

        public string ConvertString()
        {
            return controller.ConvertString(this);
        }

        public SpritePath GetThumbnail()
        {
            return controller.GetThumbnail(this);
        }

        /// <summary>
        /// Orders requirements by type, then by what they name, then by the amount they ask for.
        /// </summary>
        public int CompareTo(Requirement other)
        {
            if (other == null)
            {
                return 1;
            }

            int result = Type.CompareTo(other.Type);
            if (result == 0)
            {
                result = SubType.CompareTo(other.SubType);
            }
            if (result == 0)
            {
                result = Value.CompareTo(other.Value);
            }
            return result;
        }
    }
}
