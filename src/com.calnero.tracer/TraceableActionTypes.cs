namespace com.calnero.tracer
{
    /// <summary>
    /// The player's actions that the TraceService reports to its members (idle requests and the like), as the
    /// callers and the idle request XML name them.
    /// </summary>
    public enum TraceableActionTypes
    {
        /// <summary>
        /// Names follow the callers' and XML's spelling exactly, so keep them as they stand.
        /// </summary>
        Bought,
        ITEM_BOUGHT,
        ITEU_WEAR,
        ItemInteractionComplete,
        SetNeed,
        SpinUiImpression,
        TraceableMinigameLoadMinigame
    }
}
