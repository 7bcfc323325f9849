/// <summary>
/// The reminder that the wheel of fortune has a free spin waiting: its texts name the wheel.
/// </summary>
public class NotificationInformationWheelOfFortune : NotificationInformation
{
    public NotificationInformationWheelOfFortune(string key) : base(key)
    {
    }

    public override string[] GetReplacements()
    {
        return new[] { "MiniGame", "minigame.wheeloffortune.name" };
    }
}
