/// <summary>
/// Lists the minigames. None is 0, the enum's default, and the six games follow as 1 to 6.
/// </summary>
public enum Minigame {
    None,
    FruitCutter,
    BasketBall,
    PianoTile,
    WheelOfFortune,
    MemoryCardFlip,
    MemoryTictakToe
}
