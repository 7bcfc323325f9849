/*
 * Tells the player about a need, filling the description with the need's translation key and
 * loading its icon. Start runs as a coroutine: it waits for the icon's atlas to load before
 * setting the sprite, and OnDestroy releases that atlas.
 */
using FluxCore;
using System.Collections;
using UnityEngine;

public class LastNeedItemPopUp : PopUpBase {
  public UILabel description;
  public UILabel title;
  public UISprite needIcon;

  public void OkayButtonClicked() {
    DestroyPopup();
  }

  IEnumerator Start() {
    Init();

    PopUpData data = popUpData as PopUpData;
    // Without data the coroutine stops early, so the description and icon keep their prefab
    // defaults.
    if (data == null) {
      SingletonComponent<LogManager>.Instance.logError("[LastNeedItemPopUp] PopUpData must be set");
      yield break;
    }
    description.GetComponent<LocalizedLabelUI>().SetReplacementList(new string[] { "needname", ManagerBase<NeedManager>.Instance.GetNeedDetails(data.NeedId).GetTranslationKey() });
    var thumbnail = Util.GetNeedSprite(data.NeedId);
    // The sprite can only be set once this load has finished, which is why Start yields on it.
    yield return StartCoroutine(ManagerBase<AtlasManager>.Instance.LoadAtlas(needIcon, thumbnail.AtlasName));
    ManagerBase<AtlasManager>.Instance.SetSprite(needIcon, thumbnail);
  }

  protected override void OnDestroy() {
    base.OnDestroy();
    ManagerBase<AtlasManager>.Instance.ReleaseAtlas(needIcon);
  }

  public class PopUpData : PopUpDataBase {
    public int NeedId;
  }
}
