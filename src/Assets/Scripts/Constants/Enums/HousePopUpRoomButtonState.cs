/// <summary>
/// State of a room button in the house pop-up: unlocked, the next room to unlock, or locked further on.
/// </summary>
public enum HousePopUpRoomButtonState
{
    Unlocked,
    Next,
    Locked
}
