using UnityEngine;

/// <summary>
/// Keeps an atlas loaded while its object lives, for widgets under it that take their sprites from it.
/// AtlasManager answers a LoadAtlas with the callback alone, as it has no sprite of its own to set.
/// </summary>
public class LoadAtlas : MonoBehaviour
{
    public string atlasName;

    public bool IsLoaded { get; private set; }

    private void Start()
    {
        if (!string.IsNullOrEmpty(atlasName))
        {
            StartCoroutine(ManagerBase<AtlasManager>.Instance.LoadAtlas(this, atlasName, () => IsLoaded = true));
        }
    }

    private void OnDestroy()
    {
        if (AtlasManager.IsManagerActive())
        {
            ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this);
        }
    }
}
