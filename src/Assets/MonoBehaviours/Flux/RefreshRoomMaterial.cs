/*
 * Widens the mesh's horizontal texture tiling in proportion to the object's x scale over a 5-unit
 * room, so a scale of 10 doubles it.
 */
using UnityEngine;

public class RefreshRoomMaterial : MonoBehaviour
{
   private const float DEFAULT_ROOM_UNIT = 5.0f;
   void Start() 
   {
        Material mat = gameObject.GetComponent<MeshRenderer>().material;

        if (mat != null)
        {
            Vector2 scale = mat.mainTextureScale;
            mat.mainTextureScale = new Vector2(scale.x * (transform.localScale.x / DEFAULT_ROOM_UNIT), scale.y);
            gameObject.GetComponent<MeshRenderer>().material = mat;
            mat.RefreshMaterialShader();
        }
    }
}
