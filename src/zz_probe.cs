public class HousePopUpRoomButtonUI : UnityEngine.MonoBehaviour {}
public class MysteryChestReward {}
public class ActiveMysteryChestInfo {}
public interface IMysteryChestSubscriber {}
public class Interaction {}
public class InteractionCollection {}
public class InventoryRibbonUI : UnityEngine.MonoBehaviour {}
public class ScoreUI : UnityEngine.MonoBehaviour {}
public class TimeLeftUI : UnityEngine.MonoBehaviour {}
public interface ICutterGateway {}
public class RateAppHandler {}
public enum BoosterOfferType {}
public class BoosterOfferPopUp : UnityEngine.MonoBehaviour {}
public class InboxMessageButtonUI : UnityEngine.MonoBehaviour {}
