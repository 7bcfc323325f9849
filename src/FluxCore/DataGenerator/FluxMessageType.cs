namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The kinds of message players send each other: a personal text, a gift from the friend list or the inbox,
    /// a gift left on a visit.
    /// </summary>
    public enum FluxMessageType
    {
        /// <summary>
        /// TEXT shares this value 0, so the two compare equal.
        /// </summary>
        msg_type_personal,
        Gift,
        VisitGift,
        // The name the send-message pop-up gives a personal text.
        TEXT = msg_type_personal
    }
}
