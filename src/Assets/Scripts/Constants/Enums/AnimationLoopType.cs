/// <summary>
/// Kind of animation loop an AnimationLoopController plays on a character.
/// </summary>
public enum AnimationLoopType
{
    Idle,
    Friend_Idle
}
