/*
 * Context-menu helper that focuses the scene's decoration panel on a room category given by name.
 */
using UnityEngine;

public class FocusDecorationRoomCategoryTest : MonoBehaviour
{
  [SerializeField]
  private string roomCategoryName = string.Empty;

  [ContextMenu("Focus")]
  private void Focus()
  {
    FindObjectOfType<DecorationPanelFocusControl>().Focus(this.roomCategoryName);
  }
}
