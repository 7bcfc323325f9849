using UnityEngine;

/// <summary>
/// Type of the package to be bought.
/// Define what the player is to be given as the reward from a purchase.
/// </summary>
public enum PaymentPackageType
{
    /// <summary>
    /// Values are explicit, so reordering the members leaves their numbers unchanged.
    /// </summary>
    CoinPack    = 0,
    GemPack     = 1,
}
