/// <summary>
/// A notification whose texts are the holder's entry for its key, as they are.
/// </summary>
public class NotificationInformationGeneral : NotificationInformation
{
    public NotificationInformationGeneral(string key) : base(key)
    {
    }
}
