/*
 * Turns a screen touch into a world point at the player's depth and clamps its x to the floor's
 * BoxCollider bounds. It then passes the point to the player's "CharacterFSM" PlayMaker machine as
 * "TouchPosition" and sends "MoveToPosition". The player, its controller and the FSM are looked up
 * lazily and cached. Start finds the floor tile generator when no floor is assigned.
 */
using UnityEngine;

public class CharacterMoveController : MonoBehaviour
{
    public GameObject floor;

    PlayerController pController;
    GameObject player;
    PlayMakerFSM playerFSM;

    Vector3 touchPosition;
    Vector3 worldPosition;

    public GameObject Player
    {
        get
        {
            // The player is fetched again only while the cached reference is null.
            if (player == null)
            {
                player = ManagerBase<CharacterManager>.Instance.character;
            }
            return player;
        }
    }

    PlayerController PController
    {
        get
        {
            if (pController == null)
            {
                pController = Player.GetComponent<PlayerController>();
            }

            return pController;
        }
    }

    PlayMakerFSM PlayerFsm
    {
        get
        {
            if (playerFSM == null)
            {
                playerFSM = Player.GetPlayMakerFsm("CharacterFSM");
            }

            return playerFSM;
        }
    }


    // Move To Touch Position
    public void MoveCharacter(Touch touch)
    {
        if (Player != null)
        {
            if (PController != null)
            {
                // Interrupts what the character is doing before the new target is sent.
                PController.InteruptCharacter();
            }

            touchPosition.x = touch.position.x;
            touchPosition.y = touch.position.y;
            // Depth is the camera-to-player distance along z, so the converted point lies on the
            // player's plane. For example, a camera at z -10 and a player at z 0 give 10.
            touchPosition.z = Player.transform.position.z - Camera.main.transform.position.z;

            worldPosition = Camera.main.ScreenToWorldPoint(touchPosition);

            BoxCollider bounds = floor.GetComponent<BoxCollider>();

            // Only x is clamped. A world x of 12 with a floor max of 8 becomes 8; y is passed on
            // unchanged.
            if (bounds.bounds.max.x < worldPosition.x)
            {
                worldPosition.x = bounds.bounds.max.x;
            }
            else if (bounds.bounds.min.x > worldPosition.x)
            {
                worldPosition.x = bounds.bounds.min.x;
            }

            PlayerFsm.FsmVariables.GetFsmVector3("TouchPosition").Value = worldPosition;

            PlayerFsm.SendEvent("MoveToPosition");
        }
    }

    // Use this for initialization
    void Start()
    {
        if (floor == null)
        {
            floor = Util.FindBackgroundGenerator(TiledItemType.FloorTile).gameObject;
        }
    }
}
