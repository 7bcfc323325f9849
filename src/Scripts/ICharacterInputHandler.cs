using UnityEngine;

/// <summary>
/// Handles the touches a CharacterPartInputReceiver catches on a part of a character.
/// </summary>
public interface ICharacterInputHandler
{
    void HandleCharacterInput(Touch touch, CharacterPartInputReceiver.PartType partType);
}
