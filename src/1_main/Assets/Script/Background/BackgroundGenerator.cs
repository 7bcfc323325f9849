using FluxCore;
using UnityEngine;

/// <summary>
/// Background generator handling background tiling
/// </summary>
public class BackgroundGenerator : MonoBehaviour
{
    /// <summary>
    /// World width that one unscaled texture repeat spans. SetMaterial divides the object's x scale
    /// by it, so a 15-wide background gets three times the material's horizontal tiling.
    /// </summary>
    private const float DEFAULT_ROOM_UNIT = 5f;

    private bool isInitialized;
    private IsObjectLoaded isObjectLoadedComp;
    private TiledItem lastTileItem;

    /// <summary>
    /// Gets or sets a value indicating whether this is a trial room
    /// </summary>
    public bool isTrial;

    /// <summary>
    /// Shadow underneath the wall
    /// </summary>
    public GameObject shadow;

    /// <summary>
    /// Tiled item that is referenced for tile related functions
    /// </summary>
    public TiledItem tiledItem;

    /// <summary>
    /// Take the tiled item from the lastly new item shown
    /// </summary>
    public void ConfirmTiledItem()
    {
        // Stores the previously shown item, not the current one, so lastTileItem must already be
        // set through UpdateLastItem or ReturnToLastImage before this runs.
        ManagerBase<StorageManager>.Instance.AddElementToStorage(lastTileItem.ItemInfo.Id);
        ManagerBase<HouseManager>.Instance.UpdateRoomTiledItemInfo(tiledItem.Type, true);

        // Runs after the storage and house updates, so the item just confirmed becomes the one
        // ReturnToLastImage falls back to.
        UpdateLastItem();
    }

    /// <summary>
    /// Checks if the background initialized
    /// </summary>
    /// <returns>returns true if the background has been initialized</returns>
    public bool IsInitialized()
    {
        return isInitialized;
    }

    /// <summary>
    /// Adjust the position of the shadow
    /// </summary>
    public void RefreshShadow()
    {
        if (shadow != null)
        {
            shadow.transform.SetLocalScaleX(transform.localScale.x);
        }
    }

    /// <summary>
    /// Gives both side walls the background's material. Does nothing unless both the LeftWall and
    /// RightWall children exist.
    /// </summary>
    public void refreshSideWalls()
    {
        Transform leftWall = transform.Find("LeftWall");
        Transform rightWall = transform.Find("RightWall");

        if (leftWall == null || rightWall == null)
        {
            return;
        }

        leftWall.GetComponent<MeshRenderer>().material =
            GetComponent<MeshRenderer>().material;
        rightWall.GetComponent<MeshRenderer>().material =
            GetComponent<MeshRenderer>().material;
    }

    /// <summary>
    /// Regenerate the the background tiles
    /// </summary>
    /// <param name="tileX">Horizontal tile offset</param>
    /// <param name="tileY">Vertical tile offset</param>
    public void Regenerate(int tileX = 0, int tileY = 0)
    {
        if (tiledItem == null)
        {
            return;
        }

        // Stays false until the asset bundle callback runs; CameraScrollController waits on
        // IsInitialized before reading the collider bounds.
        isInitialized = false;
        MaterialInfo matInfo = tiledItem.ItemInfo.ModelInfo.GetMaterialInfo();

        SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(
            matInfo.AssetName,
            delegate (AssetBundle ab)
            {
                SetMaterial(tileX, tileY, ab, matInfo);
                isInitialized = true;
                // The side walls copy the renderer's material, so this must follow SetMaterial or
                // they would keep the old one.
                refreshSideWalls();

                RefreshShadow();

                if (isObjectLoadedComp != null)
                {
                    isObjectLoadedComp.SetReady();
                }

                if (tiledItem.Type == TiledItemType.FloorTile)
                {
                    BoxCollider coll = gameObject.GetComponent<BoxCollider>();
                    if (coll != null)
                    {
                        // Only the x size of the floor collider is overridden; y and z are kept.
                        coll.size = new Vector3(0.92f, coll.size.y, coll.size.z);
                    }
                }
            });
    }

    private void SetMaterial(int tileX, int tileY, AssetBundle ab, MaterialInfo matInfo)
    {
        Material newMaterial = ab.LoadAsset(matInfo.AssetName, typeof(Material)) as Material;
        // Zero means the scale was never recorded. The first load saves the material's own scale
        // before it is stretched below, and later loads keep that value.
        if (tiledItem.TilingScale == Vector2.zero)
        {
            tiledItem.TilingScale = newMaterial.mainTextureScale;
        }

        // Both offsets must be nonzero; if either is zero, neither shader parameter is added.
        if (tileX != 0 && tileY != 0)
        {
            matInfo.ShaderInfo.AddParameter("x", tileX.ToString());
            matInfo.ShaderInfo.AddParameter("y", tileY.ToString());
        }

        newMaterial.PrepareMaterial(matInfo, true);

        if (matInfo.ShaderInfo.IsTypeOf(ShaderType.UnlitTiled))
        {
            // Stretches only the horizontal tiling, for example a scale of 1 on an object 10 wide
            // becomes 2.
            newMaterial.mainTextureScale = new Vector2(newMaterial.mainTextureScale.x * (transform.localScale.x / DEFAULT_ROOM_UNIT),
                                                        newMaterial.mainTextureScale.y);
        }

        gameObject.GetComponent<MeshRenderer>().material = newMaterial; 
    }

    /// <summary>
    /// Reset loader
    /// </summary>
    public void ResetLoader()
    {
        // Reuses an existing IsObjectLoaded component if there is one, so calling this again adds
        // no duplicate.
        isObjectLoadedComp = NGUITools.AddMissingComponent<IsObjectLoaded>(gameObject);
    }

    /// <summary>
    /// In case the user cancels a new item to be acquired, go back to the last item shown
    /// </summary>
    public void ReturnToLastImage()
    {
        tiledItem = lastTileItem;
        Regenerate();
    }

    /// <summary>
    /// Set custom object ready state if any
    /// </summary>
    public void SetObjectLoadedStateReady()
    {
        if (isObjectLoadedComp != null)
        {
            isObjectLoadedComp.SetReady();
        }
    }

    /// <summary>
    /// Set the id for the tiled item
    /// </summary>
    /// <param name="tileItemId">Tile item id to use</param>
    public void SetTiledItem(int tileItemId)
    {
        tiledItem = ManagerBase<StorageManager>.Instance
                        .tiledItemCollection.GetTiledItemById(tileItemId);
    }

    public void SetTiledItem(TiledItem tItem)
    {
        tiledItem = tItem;
    }

    /// <summary>
    /// Set the width of the tiled background
    /// </summary>
    /// <param name="width">Width of the tiled background to set</param>
    public void SetWidth(float width)
    {
        Vector3 scale = GetComponent<BoxCollider>().size;
        scale.x = width;
        GetComponent<BoxCollider>().size = scale;

        // With no tiled item there is nothing to load, so the background counts as ready at once
        // and anything polling IsInitialized is not held up.
        if (tiledItem == null)
        {
            isInitialized = true;
        }
    }

    public void UpdateLastItem()
    {
        lastTileItem = tiledItem;
    }

    private void Start()
    {
        isObjectLoadedComp = NGUITools.AddMissingComponent<IsObjectLoaded>(gameObject);

        if (GetComponent<BoxCollider>() == null)
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError("Collider not found", LogPriority.High, null, null, null);
        }

        // Skips loading when SetWidth has already marked an item-less background as ready.
        if (tiledItem != null && !isInitialized)
        {
            Regenerate();
        }

        // Only covers a background that is already ready; otherwise the Regenerate callback calls
        // SetReady once the bundle arrives.
        if (isInitialized)
        {
            isObjectLoadedComp.SetReady();
        }
    }
}
