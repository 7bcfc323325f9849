/*
 * Loads sprites and assigns them to NGUI UISprite and Unity SpriteRenderer components from three
 * sources. These are reference atlas prefabs whose replacement comes from an asset bundle,
 * thumbnail bundles where each texture becomes its own single-sprite atlas taken from a pool, and
 * textures passed in directly. Requests that cannot be served yet wait in atlasQueue, and
 * ConsumeQueue applies them once the atlas or texture is ready. Components are counted per atlas
 * by instance id, and ReleaseAtlas drops a component's count, freeing the atlas when none remain.
 * InitializeManager must finish loading the thumbnail bundles before SetSprite can reach them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class AtlasManager : ManagerBase<global::AtlasManager>
{
    /// <summary>
    /// Reference-counted record of one atlas and the instance ids of the components using it; it
    /// counts as loaded only once its replacement is set.
    /// </summary>
    private class AtlasReferenceInfo
    {
        public UIAtlas Atlas;

        public string Name;

        private readonly List<int> refList = new();

        public virtual bool IsLoaded => Atlas != null && Atlas.replacement != null;

        /// <summary>
        /// Records the component in the manager's component-to-name map and in this record's own
        /// list. Both checks keep a component from being counted twice when it sets the same sprite
        /// again.
        /// </summary>
        public void AddReferences(Component comp)
        {
            if (!ManagerBase<global::AtlasManager>.Instance.componentUsedSprite.ContainsKey(comp.GetInstanceID()))
            {
                ManagerBase<global::AtlasManager>.Instance.componentUsedSprite.Add(comp.GetInstanceID(), Name);
            }

            if (!refList.Contains(comp.GetInstanceID()))
            {
                refList.Add(comp.GetInstanceID());
            }
        }

        /// <summary>
        /// Returns true when the last component is gone, which tells the caller to free the atlas.
        /// </summary>
        public bool RemoveReferences(Component comp)
        {
            ManagerBase<global::AtlasManager>.Instance.componentUsedSprite.Remove(comp.GetInstanceID());
            refList.Remove(comp.GetInstanceID());
            return refList.Count == 0;
        }
    }

    /// <summary>
    /// Record for a thumbnail or generated sprite, keyed by sprite name. It counts as loaded once
    /// its texture is cached, even before a UIAtlas exists for it.
    /// </summary>
    private class SpriteRefInfo : AtlasReferenceInfo
    {
        public Texture2D CachedTexture;

        public override bool IsLoaded => CachedTexture != null;

        /// <summary>
        /// Builds a one-sprite atlas from a pooled template. A material copy is made only when the
        /// spawned instance has none, and its main texture is set to the cached texture. The single
        /// sprite covers the whole texture and is named Name, which SetUiSprite later selects.
        /// </summary>
        public void CreateAtlas()
        {
            Atlas = ObjectPool.Spawn(ManagerBase<global::AtlasManager>.Instance.partedAtlasTemplate);
            Atlas.transform.parent = ManagerBase<global::AtlasManager>.Instance.transform;

            if (Atlas.spriteMaterial == null)
            {
                Atlas.spriteMaterial = UnityEngine.Object.Instantiate(Resources.Load<UnityEngine.Material>(AtlasMaterialPath));
            }
            Atlas.spriteMaterial.SetTexture("_MainTex", CachedTexture);

            Atlas.spriteList.Clear();
            Atlas.spriteList.Add(new UISpriteData
            {
                name = Name,
                width = CachedTexture.width,
                height = CachedTexture.height
            });
            Atlas.MarkSpriteListAsChanged();
        }
    }

    /// <summary>
    /// One waiting request: the component to update and the sprite name when the request targets a
    /// reference atlas, empty for thumbnail or generated textures. It also holds the pivot and size
    /// for SpriteRenderer targets and a callback run after the sprite is applied.
    /// </summary>
    private class QueueMeta
    {
        public Action Callback;

        public Component Comp;

        public string SpriteName;

        public Vector2 Pivot;

        public Vector2 Size;
    }

    private const string AtlasLockKey = "AtlasManagerLock";

    private const string AtlasMaterialPath = "Materials/AtlasMaterialTemplate";

    private const string NoThumbnailAtlasName = "NoThumbnailContainer";

    /// <summary>
    /// Number of atlas template instances created in the pool up front.
    /// </summary>
    private const int ThumbnailPoolSize = 40;

    /// <summary>
    /// Counter that makes each texture-generated sprite name unique.
    /// </summary>
    private int generatedAtlasId;

    /// <summary>
    /// Thumbnail bundle loads still outstanding during InitializeManager.
    /// </summary>
    private int requestCounter;

    /// <summary>
    /// Thumbnail and generated sprite records keyed by sprite name.
    /// </summary>
    private Dictionary<string, SpriteRefInfo> activeAtlases;

    /// <summary>
    /// Pending requests keyed either by reference atlas name or by sprite name.
    /// </summary>
    private Dictionary<string, List<QueueMeta>> atlasQueue;

    /// <summary>
    /// Component instance id to the queue key it waits on, so ReleaseAtlas can withdraw a pending
    /// request.
    /// </summary>
    private Dictionary<int, string> componentQueueSprite;

    /// <summary>
    /// Component instance id to the atlas or sprite name it currently holds a reference to.
    /// </summary>
    private Dictionary<int, string> componentUsedSprite;

    private UIAtlas partedAtlasTemplate;

    private Dictionary<string, AtlasReferenceInfo> referenceAtlases;

    private Dictionary<string, AssetBundle> thumbnailBundles;

    /// <summary>
    /// Atlases whose sprites the UISprite overload of SetSprite always shows as the no-thumbnail
    /// icon.
    /// </summary>
    private readonly List<string> ignoreList = new()
    {
        "DecorationThumbnails"
    };

    private readonly SpritePath noThumbnailPath = new("MainUI", "NoThumbnailIcon");

    /// <summary>
    /// Bundles holding one texture per sprite. They are loaded at start-up, and their sprites take
    /// the thumbnail path instead of a reference atlas.
    /// </summary>
    private readonly List<string> partedAtlases = new()
    {
        "CelebrityThumbnails",
        "DressUpThumbnails",
        "DecorationBathroomThumbnails",
        "DecorationBedroomThumbnails",
        "DecorationFloorDecorationThumbnails",
        "DecorationFunThumbnails",
        "DecorationGardenThumbnails",
        "DecorationKitchenThumbnails",
        "DecorationLivingRoomThumbnails",
        "DecorationWallDecorationThumbnails",
        "DecorationSkillsThumbnails",
        "FloorTileThumbnails",
        "WallPaperThumbnails",
        "BoosterThumbnails",
        "DropThumbnails",
        "QuestIconThumbnails",
        "SkillIconThumbnails",
        "InteractionThumbnails",
        "SkillTutorialThumbnails",
        "MiniGameThumbnails",
        "UncompressedThumbnails"
    };

    public override IEnumerator InitializeManager()
    {
        // Bundle loads go through AssetBundleManager, so it must be ready first.
        yield return new WaitUntil(() => SingletonComponent<AssetBundleManager>.Instance.IsReady());

        partedAtlasTemplate = Resources.Load<UIAtlas>("Prefabs/AtlasTemplate");
        atlasQueue = new Dictionary<string, List<QueueMeta>>();
        componentUsedSprite = new Dictionary<int, string>();
        componentQueueSprite = new Dictionary<int, string>();
        activeAtlases = new Dictionary<string, SpriteRefInfo>();
        thumbnailBundles = new Dictionary<string, AssetBundle>();
        referenceAtlases = new Dictionary<string, AtlasReferenceInfo>();
        // The counter is set before the loads start. Each GetThumbnailBundle decrements it once,
        // whether its bundle arrived or not, so the wait below ends when all of them have
        // reported.
        requestCounter = partedAtlases.Count;
        foreach (string partedAtlase in partedAtlases)
        {
            StartCoroutine(GetThumbnailBundle(partedAtlase));
        }

        // pre-pool instance objects
        ObjectPool.CreatePool(partedAtlasTemplate, ThumbnailPoolSize);
        yield return new WaitUntil(() => requestCounter == 0);
        SetManagerReady();
    }

    /// <summary>
    /// Stores the bundle and replaces an earlier one under the same name. A null result stores
    /// nothing, so that bundle's sprites fall through to the not-found branches of SetSprite.
    /// </summary>
    private IEnumerator GetThumbnailBundle(string bundleName)
    {
        yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundleFromStreamingAssets(
            bundleName, delegate (AssetBundle ab)
            {
                if (ab != null)
                {
                    if (!thumbnailBundles.ContainsKey(bundleName))
                    {
                        thumbnailBundles.Add(bundleName, ab);
                    }
                    else
                    {
                        thumbnailBundles[bundleName] = ab;
                    }
                }
            }, SingletonComponent<AssetBundleManager>.Instance.AssetResolutionSuffix, "AtlasManagerLock");
        requestCounter--;
    }

    /// <summary>
    /// Marks every thumbnail bundle as prioritized.
    /// </summary>
    public override void InitializeRequiredBundles()
    {
        foreach (string partedAtlase in partedAtlases)
        {
            prioritizedBundles.Add(partedAtlase);
        }
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Adds comp as a user of the reference atlas and creates the record from the Resources prefab
    /// on first use. If the replacement is already set, the callback runs at once. Otherwise the
    /// bundle is fetched, the replacement is set, and queued requests for this atlas are applied.
    /// The callback runs even when the replacement prefab is not found. A missing Resources prefab
    /// logs an error and returns without a callback.
    /// </summary>
    public IEnumerator LoadAtlas(Component comp, string atlasName, Action callback = null)
    {
        if (referenceAtlases.ContainsKey(atlasName))
        {
            referenceAtlases[atlasName].AddReferences(comp);
        }
        else
        {
            GameObject obj = Resources.Load<GameObject>("ReferenceAtlases/" + atlasName);
            if (obj == null)
            {
                SingletonComponent<LogManager>.Instance.logError(atlasName + " is not have a reference atlas", LogPriority.Critical, "AtlasManager", "LoadAtlas", null);
                yield break;
            }

            referenceAtlases.Add(atlasName, new AtlasReferenceInfo
            {
                Name = atlasName,
                Atlas = obj.GetComponent<UIAtlas>()
            });

            referenceAtlases[atlasName].AddReferences(comp);
        }

        if (referenceAtlases[atlasName].Atlas.replacement != null)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(atlasName, delegate (AssetBundle ab)
            {
                // For atlas name A and resolution suffix S, the asset loaded is A-S.prefab.
                string atlasReplacementName = string.Concat(atlasName, "-", SingletonComponent<AssetBundleManager>.Instance.AssetResolutionSuffix, ".prefab");
                GameObject atlasReplacementGO = ab.LoadAsset<GameObject>(atlasReplacementName);
                // The record may have been removed by ReleaseAtlas while the bundle loaded, so it
                // is checked again before use.
                if (atlasReplacementGO != null && referenceAtlases.ContainsKey(atlasName) && referenceAtlases[atlasName] != null && referenceAtlases[atlasName].Atlas != null)
                {
                    referenceAtlases[atlasName].Atlas.replacement = atlasReplacementGO.GetComponent<UIAtlas>();
                    ConsumeQueue(atlasName);
                }

                // The lock taken with AtlasLockKey is released whether or not the replacement was
                // found.
                SingletonComponent<AssetBundleManager>.Instance.ReleaseUnloadLock(atlasName, AtlasLockKey);
                if (callback != null)
                {
                    callback();
                }
            }, AtlasLockKey);
        }
    }

    public void ReleaseAtlas<T>(IEnumerable<T> comps) where T : Component
    {
        if (comps == null)
        {
            return;
        }

        foreach (T comp in comps)
        {
            ReleaseAtlas(comp);
        }
    }

    /// <summary>
    /// Drops comp's reference and clears a UISprite's atlas. A component with no reference may
    /// still be waiting in a queue; its request is removed so ConsumeQueue will not apply a stale
    /// sprite later. When the last user leaves, a reference atlas loses its replacement and record,
    /// so the next LoadAtlas reloads it. A thumbnail atlas is instead recycled to the pool and its
    /// cached texture dropped.
    /// </summary>
    public void ReleaseAtlas(Component comp)
    {
        if (comp == null || componentUsedSprite == null)
        {
            return;
        }

        componentUsedSprite.TryGetValue(comp.GetInstanceID(), out var atlasName);
        UISprite uiSprite = comp as UISprite;
        if (uiSprite != null)
        {
            uiSprite.atlas = null;
        }

        if (string.IsNullOrEmpty(atlasName))
        {
            if (componentQueueSprite.TryGetValue(comp.GetInstanceID(), out atlasName))
            {
                if (atlasQueue.ContainsKey(atlasName))
                {
                    int queueIndex = atlasQueue[atlasName].FindIndex((QueueMeta q) => q.Comp == comp);
                    if (queueIndex >= 0)
                    {
                        atlasQueue[atlasName].RemoveAt(queueIndex);
                    }
                }

                componentQueueSprite.Remove(comp.GetInstanceID());
            }

            return;
        }

        // Reference atlas names are checked before thumbnail sprite names.
        if (referenceAtlases.ContainsKey(atlasName))
        {
            if (!referenceAtlases[atlasName].RemoveReferences(comp))
            {
                return;
            }

            if (referenceAtlases[atlasName].Atlas != null)
            {
                referenceAtlases[atlasName].Atlas.replacement = null;
            }

            referenceAtlases.Remove(atlasName);
            return;
        }

        activeAtlases.TryGetValue(atlasName, out var sri);
        if (sri == null || !sri.RemoveReferences(comp))
        {
            return;
        }

        if (sri.Atlas != null)
        {
            // The material texture is cleared before recycling, so the pooled atlas no longer
            // points at this texture.
            sri.Atlas.spriteMaterial.SetTexture("_MainTex", null);
            ObjectPool.Recycle(sri.Atlas);
        }

        sri.CachedTexture = null;
        activeAtlases.Remove(sri.Name);
    }

    public bool IsPartedAtlas(string atlasName)
    {
        return partedAtlases.Contains(atlasName);
    }

    /// <summary>
    /// True only when the path's bundle is loaded and contains the sprite name; a null path gives
    /// false.
    /// </summary>
    public bool CheckThumbnailExistsInBundles(SpritePath path)
    {
        return (path != null) && thumbnailBundles.ContainsKey(path.AtlasName) &&
               thumbnailBundles[path.AtlasName].Contains(path.SpriteName);
    }

    /// <summary>
    /// Releases the renderer's previous reference first, so counts stay correct and an older queued
    /// request cannot overwrite this one. Non-thumbnail atlases use the reference atlas path, a
    /// cached thumbnail is converted at once, and a thumbnail found in a bundle is loaded. Anything
    /// else logs an error and leaves the renderer without a new sprite.
    /// </summary>
    public void SetSprite(SpriteRenderer sRenderer, SpritePath path, Vector2 pivot, Vector2 size, Action callback = null)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "SetSprite", sRenderer, path))
        {
            return;
        }

        ReleaseAtlas(sRenderer);
        // An empty path falls back to the no-thumbnail icon.
        if (string.IsNullOrEmpty(path.AtlasName) && string.IsNullOrEmpty(path.SpriteName))
        {
            path = noThumbnailPath;
        }

        if (!partedAtlases.Contains(path.AtlasName))
        {
            SetSpriteFromAtlas(sRenderer, path, pivot, callback);
        }
        else if (activeAtlases.ContainsKey(path.SpriteName))
        {
            SpriteRefInfo spriteRefInfo = activeAtlases[path.SpriteName];
            spriteRefInfo.AddReferences(sRenderer);
            sRenderer.sprite = ConvertToSprite(spriteRefInfo.CachedTexture, pivot, size);
            if (callback != null)
            {
                callback();
            }
        }
        else if (thumbnailBundles.ContainsKey(path.AtlasName) && thumbnailBundles[path.AtlasName].Contains(path.SpriteName))
        {
            StartCoroutine(LoadSpriteTexture(path, new QueueMeta
            {
                Comp = sRenderer,
                Pivot = pivot,
                Size = size,
                Callback = callback
            }));
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError("Given sprite is not found :" + path.SpriteName, LogPriority.High, "AtlasManager", "SetSprite", null);
        }
    }

    /// <summary>
    /// Same routing as the SpriteRenderer overload, but ignored atlases and missing thumbnails fall
    /// back to the no-thumbnail icon instead of logging. A cached thumbnail first used by a
    /// SpriteRenderer has no UIAtlas yet, so one is built here when needed.
    /// </summary>
    public void SetSprite(UISprite sprite, SpritePath path, Action callback = null)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "SetSprite", sprite, path))
        {
            return;
        }

        ReleaseAtlas(sprite);
        if (string.IsNullOrEmpty(path.AtlasName) && string.IsNullOrEmpty(path.SpriteName))
        {
            path = noThumbnailPath;
        }

        // Paths naming the no-thumbnail container are redirected to the fixed no-thumbnail path.
        if (path.AtlasName == "NoThumbnailContainer")
        {
            path = noThumbnailPath;
        }

        if (ignoreList.Contains(path.AtlasName))
        {
            SetSpriteFromAtlas(sprite, noThumbnailPath, callback);
        }
        else if (!partedAtlases.Contains(path.AtlasName))
        {
            SetSpriteFromAtlas(sprite, path, callback);
        }
        else if (activeAtlases.ContainsKey(path.SpriteName))
        {
            SpriteRefInfo spriteRefInfo = activeAtlases[path.SpriteName];
            spriteRefInfo.AddReferences(sprite);
            if (spriteRefInfo.Atlas == null)
            {
                spriteRefInfo.CreateAtlas();
            }

            SetUiSprite(sprite, spriteRefInfo.Atlas, path.SpriteName);
            if (callback != null)
            {
                callback();
            }
        }
        else if (thumbnailBundles.ContainsKey(path.AtlasName) && thumbnailBundles[path.AtlasName].Contains(path.SpriteName))
        {
            StartCoroutine(LoadSpriteTexture(path, new QueueMeta
            {
                Comp = sprite,
                Callback = callback
            }));
        }
        else
        {
            SetSpriteFromAtlas(sprite, noThumbnailPath, callback);
        }
    }

    /// <summary>
    /// Wraps the given texture as a one-sprite atlas under a unique name, such as GeneratedSprite0
    /// and then GeneratedSprite1. The request is queued and the queue consumed at once, so the
    /// sprite is set synchronously through the same code as loaded thumbnails.
    /// </summary>
    public void SetSprite(UISprite sprite, Texture2D texture, Action callback = null)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "SetSprite", sprite, texture))
        {
            return;
        }

        ReleaseAtlas(sprite);

        SpritePath path = new SpritePath("GeneratedFromTexture", "GeneratedSprite" + generatedAtlasId++);
        atlasQueue.Add(path.SpriteName, new List<QueueMeta>());
        atlasQueue[path.SpriteName].Add(new QueueMeta
        {
            Comp = sprite,
            Callback = callback
        });
        activeAtlases.Add(path.SpriteName, new SpriteRefInfo());
        activeAtlases[path.SpriteName].Name = path.SpriteName;
        activeAtlases[path.SpriteName].CachedTexture = texture;
        ConsumeQueue(path.SpriteName);
    }

    /// <summary>
    /// Calls SetSprite for each sprite with the same path and callback, so the callback runs once
    /// per sprite.
    /// </summary>
    public void SetSprites(IEnumerable<UISprite> sprites, SpritePath path, Action callback = null)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "SetSprites", sprites, path))
        {
            return;
        }

        foreach (UISprite sprite in sprites)
        {
            SetSprite(sprite, path, callback);
        }
    }

    /// <summary>
    /// The sprite data's y is flipped into Rect coordinates: in a 1024-high texture, a 64-high
    /// sprite at y 0 gives a rect at y 960. Pixels per unit are 400 divided by the atlas pixel
    /// size.
    /// </summary>
    private static Sprite ConvertToSprite(UIAtlas atlas, string spriteName, Vector2 pivot)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "ConvertToSprite", atlas, spriteName))
        {
            return null;
        }

        if (atlas.texture == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Texture cannot be null", LogPriority.High, "AtlasManager", "ConvertToSprite", null);
            return null;
        }

        UISpriteData sprite = atlas.GetSprite(spriteName);
        if (sprite == null)
        {
            SingletonComponent<LogManager>.Instance.logError("SpriteData is null for :" + spriteName, LogPriority.High, "AtlasManager", "ConvertToSprite", null);
            return null;
        }

        return Sprite.Create(atlas.texture as Texture2D, new Rect(sprite.x, atlas.texture.height - sprite.y - sprite.height, sprite.width, sprite.height), pivot, 400f / atlas.pixelSize);
    }

    /// <summary>
    /// Takes pixels per unit from the larger of the width and height ratios, so the sprite fits a
    /// box of size/100 units and keeps its aspect. For example, a 256 by 128 texture with size 128
    /// by 128 gives ratios 2 and 1, which means 200 pixels per unit and a 1.28 by 0.64 unit sprite.
    /// </summary>
    private static Sprite ConvertToSprite(Texture2D texture, Vector2 pivot, Vector2 size)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "ConvertToSprite", texture))
        {
            return null;
        }

        float widthRatio = texture.width / size.x;
        float heightRatio = texture.height / size.y;
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), pivot, 100f * ((widthRatio > heightRatio) ? widthRatio : heightRatio));
    }

    /// <summary>
    /// Applies and then removes every request waiting on this key. Entries without a sprite name
    /// are thumbnail or generated requests: the component is counted on the sprite record, a
    /// UISprite gets a built atlas, and a SpriteRenderer gets a sprite from the texture. Entries
    /// with a sprite name use the loaded reference atlas. LoadAtlas components only get their
    /// callback.
    /// </summary>
    private void ConsumeQueue(string atlasName)
    {
        if (!atlasQueue.ContainsKey(atlasName))
        {
            return;
        }

        for (int i = 0; i < atlasQueue[atlasName].Count; i++)
        {
            QueueMeta queueMeta = atlasQueue[atlasName][i];
            // The component is no longer pending, so from here ReleaseAtlas finds it as a user
            // instead.
            componentQueueSprite.Remove(queueMeta.Comp.GetInstanceID());
            if (queueMeta.Comp is global::LoadAtlas)
            {
                if (queueMeta.Callback != null)
                {
                    queueMeta.Callback();
                }

                continue;
            }

            UISprite uiSprite = queueMeta.Comp as UISprite;
            if (string.IsNullOrEmpty(queueMeta.SpriteName))
            {
                activeAtlases[atlasName].AddReferences(queueMeta.Comp);
                if (uiSprite != null)
                {
                    if (activeAtlases[atlasName].Atlas == null)
                    {
                        activeAtlases[atlasName].CreateAtlas();
                    }

                    SetUiSprite(uiSprite, activeAtlases[atlasName].Atlas, atlasName);
                }
                else if (queueMeta.Comp is SpriteRenderer)
                {
                    ((SpriteRenderer)queueMeta.Comp).sprite = ConvertToSprite(activeAtlases[atlasName].CachedTexture, queueMeta.Pivot, queueMeta.Size);
                }
            }
            else if (uiSprite != null)
            {
                uiSprite.atlas = referenceAtlases[atlasName].Atlas;
                uiSprite.spriteName = queueMeta.SpriteName;
            }
            else if (queueMeta.Comp is SpriteRenderer)
            {
                ((SpriteRenderer)queueMeta.Comp).sprite = ConvertToSprite(referenceAtlases[atlasName].Atlas, queueMeta.SpriteName, queueMeta.Pivot);
            }

            if (queueMeta.Callback != null)
            {
                queueMeta.Callback();
            }
        }

        atlasQueue.Remove(atlasName);
    }

    /// <summary>
    /// Sets the atlas and sprite name, then resets the size through a SpriteSizeSetter, which is
    /// added if the object has none.
    /// </summary>
    private static void SetUiSprite(UISprite spriteComp, UIAtlas atlas, string spriteName)
    {
        spriteComp.atlas = atlas;
        spriteComp.spriteName = spriteName;
        SpriteSizeSetter spriteSizeSetter = NGUITools.AddMissingComponent<SpriteSizeSetter>(spriteComp.gameObject);
        spriteSizeSetter.ResetSize();
    }

    /// <summary>
    /// Only the first request for a sprite name loads the texture; later ones join the existing
    /// queue and are served by that load's ConsumeQueue.
    /// </summary>
    private IEnumerator LoadSpriteTexture(SpritePath path, QueueMeta qMeta)
    {
        if (!componentQueueSprite.ContainsKey(qMeta.Comp.GetInstanceID()))
        {
            componentQueueSprite.Add(qMeta.Comp.GetInstanceID(), path.SpriteName);
        }

        if (atlasQueue.ContainsKey(path.SpriteName))
        {
            atlasQueue[path.SpriteName].Add(qMeta);
            yield break;
        }

        atlasQueue.Add(path.SpriteName, new List<QueueMeta>());
        atlasQueue[path.SpriteName].Add(qMeta);

        Texture2D texture = thumbnailBundles[path.AtlasName].LoadAsset<Texture2D>(path.SpriteName);
        // A missing texture logs an error and drops the waiting requests without calling their
        // callbacks.
        if (texture == null)
        {
            SingletonComponent<LogManager>.Instance.logError(path.SpriteName + " in " + path.AtlasName + " is not Texture", LogPriority.High, "AtlasManager", "LoadSpriteTexture", null);
            atlasQueue[path.SpriteName].Clear();
            yield break;
        }

        // With no waiting component left, the texture is not cached and the queue key is removed.
        if (atlasQueue.ContainsKey(path.SpriteName) && atlasQueue[path.SpriteName].Count == 0)
        {
            SingletonComponent<LogManager>.Instance.logWarning(path.SpriteName + " removed reference prematurely, not saving texture", LogPriority.High, "AtlasManager", "LoadSpriteTexture", null);
            atlasQueue.Remove(path.SpriteName);
            yield break;
        }

        activeAtlases.Add(path.SpriteName, new SpriteRefInfo());
        activeAtlases[path.SpriteName].Name = path.SpriteName;
        activeAtlases[path.SpriteName].CachedTexture = texture;
        ConsumeQueue(path.SpriteName);
    }

    /// <summary>
    /// Serves a UISprite at once from a loaded reference atlas. Otherwise the request is queued
    /// under the atlas name, and LoadAtlas applies it once the replacement is set. Assigning the
    /// pending-map entry by index replaces any earlier entry for this component.
    /// </summary>
    private void SetSpriteFromAtlas(UISprite sprite, SpritePath path, Action callback)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "SetSpriteFromAtlas", sprite, path))
        {
            return;
        }

        if (referenceAtlases.ContainsKey(path.AtlasName) && referenceAtlases[path.AtlasName].IsLoaded)
        {
            sprite.atlas = referenceAtlases[path.AtlasName].Atlas;
            sprite.spriteName = path.SpriteName;
            if (callback != null)
            {
                callback();
            }

            return;
        }

        if (!atlasQueue.ContainsKey(path.AtlasName))
        {
            atlasQueue.Add(path.AtlasName, new List<QueueMeta>());
        }

        componentQueueSprite[sprite.GetInstanceID()] = path.AtlasName;
        atlasQueue[path.AtlasName].Add(new QueueMeta
        {
            Comp = sprite,
            SpriteName = path.SpriteName,
            Callback = callback
        });
    }

    /// <summary>
    /// SpriteRenderer version with the same serve-or-queue rule; the pivot is kept for the later
    /// sprite conversion.
    /// </summary>
    private void SetSpriteFromAtlas(SpriteRenderer sRenderer, SpritePath path, Vector2 pivot, Action callback)
    {
        if (!Util.CheckMethodParameters("AtlasManager", "SetSpriteFromAtlas", sRenderer, path))
        {
            return;
        }

        if (string.IsNullOrEmpty(path.AtlasName) && string.IsNullOrEmpty(path.SpriteName))
        {
            path = noThumbnailPath;
        }

        if (referenceAtlases.ContainsKey(path.AtlasName) && referenceAtlases[path.AtlasName].IsLoaded)
        {
            sRenderer.sprite = ConvertToSprite(referenceAtlases[path.AtlasName].Atlas, path.SpriteName, pivot);
            if (callback != null)
            {
                callback();
            }

            return;
        }

        if (!atlasQueue.ContainsKey(path.AtlasName))
        {
            atlasQueue.Add(path.AtlasName, new List<QueueMeta>());
        }

        componentQueueSprite[sRenderer.GetInstanceID()] = path.AtlasName;
        atlasQueue[path.AtlasName].Add(new QueueMeta
        {
            Comp = sRenderer,
            SpriteName = path.SpriteName,
            Pivot = pivot,
            Callback = callback
        });
    }

    /// <summary>
    /// Unloads every stored thumbnail bundle together with the objects loaded from it, so textures
    /// taken from those bundles are freed as well.
    /// </summary>
    protected override void OnDestroy()
    {
        if (thumbnailBundles != null)
        {
            foreach (KeyValuePair<string, AssetBundle> thumbnailBundle in thumbnailBundles)
            {
                if (thumbnailBundle.Value != null)
                {
                    thumbnailBundle.Value.Unload(unloadAllLoadedObjects: true);
                }
            }
        }

        base.OnDestroy();
    }
}
