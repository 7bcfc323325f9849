using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ribbon at the screen's edge that things fly to (drops, rewards). It slides in when its first client arrives
/// and slides out once the last one has been removed.
/// </summary>
public class RibbonUIBase : MonoBehaviour
{
    public UISprite icon;
    public UITweener showTween;

    private readonly List<GameObject> _clients = new List<GameObject>();

    public int ClientCount
    {
        get
        {
            _clients.RemoveAll(c => c == null);
            return _clients.Count;
        }
    }

    public bool IsShown { get; private set; }

    public void AddClient(GameObject client)
    {
        if (client == null || _clients.Contains(client))
        {
            return;
        }
        _clients.Add(client);
        Show();
    }

    public void RemoveClient(GameObject client)
    {
        _clients.Remove(client);
        if (ClientCount == 0)
        {
            Hide();
        }
    }

    public virtual void Show()
    {
        if (IsShown)
        {
            return;
        }
        IsShown = true;
        gameObject.SetActive(true);
        if (ShowTween != null)
        {
            ShowTween.PlayForward();
        }
    }

    public virtual void Hide()
    {
        if (!IsShown)
        {
            return;
        }
        IsShown = false;
        if (ShowTween != null)
        {
            ShowTween.PlayReverse();
        }
    }

    private UITweener ShowTween
    {
        get
        {
            if (showTween == null)
            {
                showTween = GetComponent<UITweener>();
            }
            return showTween;
        }
    }
}
