namespace FluxCore
{
    /// <summary>
    /// How much a log line matters. The game's scripts name several spellings of the same levels.
    /// </summary>
    public enum LogPriority
    {
        DEBUG,
        LP,
        LP_Low,
        LOW,
        Low,
        Info,
        Status,
        C,
        NORMAL,
        Normal,
        medium,
        Medium,
        MediumStability,
        LP_Medium,
        Warning,
        Significant_1,
        SIGNIFICANT,
        IMPORTANT,
        Important,
        HIGH,
        High,
        LP_High,
        VeryHigh,
        ERROR,
        Error,
        SEVERE,
        EXCEPTION,
        Exception,
        critical,
        Critical,
        Blocker,
        Mandatory,
        EXTREME,
        Emergency,
        Fatal
    }
}
