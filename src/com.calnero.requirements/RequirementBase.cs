using com.calnero.xml;

namespace com.calnero.requirements
{
    /// <summary>
    /// Checks, describes and consumes the requirements of one RequirementType (RequirementLevel, RequirementSkill…).
    /// </summary>
    public abstract class RequirementBase
    {
        public abstract bool CheckRequirement(Requirement requirement);

        /// <summary>
        /// Whether two requirements of this type ask for the same thing.
        /// </summary>
        public abstract bool SameRequirement(Requirement requirement, Requirement refRequirement);

        /// <summary>
        /// The localization key that describes the requirement.
        /// </summary>
        public virtual string ConvertString(Requirement requirement)
        {
            return "ui.requirement." + requirement.Type.ToString().ToLowerInvariant();
        }

        public virtual SpritePath GetThumbnail(Requirement requirement)
        {
            return new SpritePath("MainUI", "NoThumbnailIcon");
        }

        /// <summary>
        /// Takes from the player what the requirement asks for, for the types that spend something (items, coins);
        /// the others (a level, a quest) are only checked.
        /// </summary>
        public virtual void ConsumeRequirement(Requirement requirement)
        {
        }
    }
}
