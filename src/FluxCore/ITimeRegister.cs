namespace FluxCore
{
    /// <summary>
    /// A component that owns time entries of the TimeManager: when one of its entries ends, the TimeManager calls
    /// onTimeFinish with the entry's key and how many of its periods went by (more than one after a long absence).
    /// </summary>
    public interface ITimeRegister
    {
        void onTimeFinish(string clientObjectKey, int callTimes = 1);
    }
}
