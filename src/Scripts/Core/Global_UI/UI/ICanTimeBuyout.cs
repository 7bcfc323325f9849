using com.calnero.xml;
using UnityEngine;

/// <summary>
/// Something whose waiting time the player can buy out with cash: the TimeBuyoutUI shows it and prices the time left.
/// </summary>
public interface ICanTimeBuyout
{
    ActiveTimeEntry ActiveTimeEntry { get; }

    float CashPerSecond { get; }

    void OnTimeBuyoutAction();

    SpritePath ThumbnailInformation();

    Vector3 TimeBuyoutUIPosition();
}
