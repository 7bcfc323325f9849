namespace FluxCore
{
    /// <summary>
    /// The server environment the game's Flux client talks to.
    /// </summary>
    public enum DevelopmentPlatform
    {
        Release,
        Test,
        Master
    }
}
