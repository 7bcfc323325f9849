public class HousePopUpRoomButtonUI : UnityEngine.MonoBehaviour {}
public class Interaction {}
public class InteractionCollection {}
public class InventoryRibbonUI : UnityEngine.MonoBehaviour {}
public class ScoreUI : UnityEngine.MonoBehaviour {}
public class TimeLeftUI : UnityEngine.MonoBehaviour {}
public interface ICutterGateway {}
public class InboxMessageButtonUI : UnityEngine.MonoBehaviour {}
public class AssetDownloader {}
