public class ScoreUI : UnityEngine.MonoBehaviour {}
public class TimeLeftUI : UnityEngine.MonoBehaviour {}
public interface ICutterGateway {}
public class AssetDownloader {}
