/*
 * On Start, resets the scene parameters, records the decoration panel focus type and the category
 * to focus, then changes room so the focus request travels with the room change.
 */
using UnityEngine;

public class GoTo3DRoomWithFocusRoomCategory : MonoBehaviour
{
  public string toFocusCategory = "All";

  private void Start()
  {
    ManagerBase<GameManager>.Instance.CleanSceneParameters();
    ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusType", typeof(DecorationPanelFocusControl));
    ManagerBase<GameManager>.Instance.AddSceneParameter("DecorationShopFocusInput", this.toFocusCategory);
    ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, false, true);
  }
}
