namespace FluxCore
{
    /// <summary>
    /// What a sign-in with a vendor account does with the data on this device: merge it into the account, or
    /// switch to the account's data.
    /// </summary>
    public enum LoginType
    {
        MERGE,
        SWITCH
    }
}
