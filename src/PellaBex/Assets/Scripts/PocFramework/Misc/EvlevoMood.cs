/// <summary>
/// Three moods; Normal has value 0, so a default-initialized mood is Normal.
/// </summary>
public enum EvlevoMood {
  Normal,
  Happy,
  Sad
}
