namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Where a received message stands: new, or claimed (a gift taken).
    /// </summary>
    public enum MessageState
    {
        NEW,
        CLAIMED
    }
}
