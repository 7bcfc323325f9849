/*
 * Generic unlock notice. Create packs a name key, a description key, a sprite and an optional
 * callback into the private PopUpData and requests the "UnlockedPopUp" prefab. Start applies the
 * keys and sprite, loading the atlas first when it is not parted. Closing plays the Hide clip,
 * runs the callback and destroys the popup after the clip's length; OnDestroy then releases the
 * atlas.
 */
using System;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class UnlockedPopUp : PopUpBase
{
    [SerializeField]
    private LocalizedLabelUI UnlockedName;

    [SerializeField]
    private UISprite UnlockedSprite;

    [SerializeField]
    private LocalizedLabelUI UnlockedTitle;

    [SerializeField]
    private LocalizedLabelUI UnlockedDescription;

    private class PopUpData : PopUpDataBase
    {
        public Action ClaimCallback;
        public string Title;
        public string Description;
        public string Name;
        public SpritePath Sprite;
    }

    /// <summary>
    /// Title is set to a fixed key here, and since PopUpData is private, Create is the only place
    /// this class fills it.
    /// </summary>
    public static void Create(string name, string description, SpritePath sprite, Action callback = null)
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("UnlockedPopUp",
            new PopUpMeta
            {
                Data = new PopUpData
                {
                    Title = "ui.popup.unlocked.title",
                    ClaimCallback = callback,
                    Description = description,
                    Name = name,
                    Sprite = sprite
                }
            }, null, null);
    }
    
    public void OnCloseButtonClick()
    {
        Animation animation= GetComponent<Animation>();
        // Requires an Animation component with a "Hide" clip.
        AnimationClip clip = animation.GetClip("Hide");
        animation.Play(clip.name);

        var data = popUpData as PopUpData;
        if (data != null && data.ClaimCallback != null)
        {
            // The callback runs immediately, before the hide animation ends.
            data.ClaimCallback();
        }
        
        // Destruction is deferred by the clip's length so the hide animation can play out.
        this.CallAfterNSecond(clip.length, DestroyPopup);
    }
    
    private void Start()
    {
        Init();

        var data = popUpData as PopUpData;
        // Without data, the popup removes itself.
        if (data == null)
        {
            DestroyPopup();
            return;
        }

        UnlockedTitle.SetLocalizationTextKey(data.Title, new string[0]);
        UnlockedName.SetLocalizationTextKey(data.Name, new string[0]);
        UnlockedDescription.SetLocalizationTextKey(data.Description, new string[0]);

        // The LoadAtlas coroutine starts only for non-parted atlases; SetSprite runs in the same
        // frame in either case.
        if (!ManagerBase<AtlasManager>.Instance.IsPartedAtlas(data.Sprite.AtlasName))
        {
            StartCoroutine(ManagerBase<AtlasManager>.Instance.LoadAtlas(UnlockedSprite, data.Sprite.AtlasName, null));
        }

        ManagerBase<AtlasManager>.Instance.SetSprite(UnlockedSprite, data.Sprite);
    }
    
    protected override void OnDestroy()
    {
        // Releases the sprite's atlas before the base cleanup.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(UnlockedSprite);
        base.OnDestroy();
    }
}
