/// <summary>
/// Carries one FarmStateIntent and an optional interactable (null by default) into
/// IFarmState.processInput; both are set only in the constructor, and Create forwards to it.
/// </summary>
public class FarmStateInput  {
    public FarmStateIntent Intent { get; private set; }
    public IUserIntractable IntractableObject { get; private set; }

    public FarmStateInput(FarmStateIntent intent, IUserIntractable intractableObject=null) 
    {
        this.Intent = intent;
        this.IntractableObject = intractableObject;
    }

    public static FarmStateInput Create(FarmStateIntent intent, IUserIntractable intractableObject)
    {
        return new FarmStateInput(intent, intractableObject);
    }
}
