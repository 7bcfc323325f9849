using FluxCore.DataGenerator;

namespace FluxCore.Social
{
    /// <summary>
    /// A message the player writes to a friend's inbox.
    /// </summary>
    public class FluxInboxMessage : FluxMessageBase
    {
    }
}
