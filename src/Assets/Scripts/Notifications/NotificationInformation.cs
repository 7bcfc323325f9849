/// <summary>
/// What a notification says: the key of its texts in the notification holders. The texts are found and translated by
/// the NotificationManager when it is posted.
/// </summary>
public abstract class NotificationInformation
{
    public string Key { get; private set; }

    protected NotificationInformation(string key)
    {
        Key = key;
    }

    // Replacement pairs (name, value) for the translated texts.
    public virtual string[] GetReplacements()
    {
        return new string[0];
    }
}
