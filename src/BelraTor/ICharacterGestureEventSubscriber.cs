/// <summary>
/// Told by the CharacterGestureHandler of the gestures the player makes on the character.
/// </summary>
public interface ICharacterGestureEventSubscriber
{
    void OnTouchBegin(CharacterGestureHandler.GestureData gestureData);

    void OnTouchMove(CharacterGestureHandler.GestureData gestureData);

    void OnTouchEnd(CharacterGestureHandler.GestureData gestureData);

    void OnSlideBegin(CharacterGestureHandler.GestureData gestureData);

    void OnTap(CharacterGestureHandler.GestureData gestureData);
}
