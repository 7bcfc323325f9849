using UnityEngine;

/// <summary>
/// Something on the farm the player can touch: FarmUserControl forwards it the touch phases.
/// </summary>
public interface IUserIntractable
{
    void OnDown();

    void OnUp();

    void OnClick();

    /// <summary>
    /// exceedClickTreshold tells the item whether this drag still counts as a click.
    /// </summary>
    void OnDrag(Touch touch, bool exceedClickTreshold);

    void OnHold();
}
