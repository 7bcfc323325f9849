public class ScoreUI : UnityEngine.MonoBehaviour {}
public class TimeLeftUI : UnityEngine.MonoBehaviour {}
