/// <summary>
/// Cheat base that keeps the object a cheat acts on, typed by TargetType, and passes the cheat name
/// to CheatEntityBase.
/// </summary>
public abstract class CheatWithTarget<TargetType> : CheatEntityBase
{
    protected TargetType targetObject;

    protected CheatWithTarget(TargetType targetObject, string cheatName) : base(cheatName)
    {
        this.targetObject = targetObject;
    }
}
