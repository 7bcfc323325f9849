/*
 * Plays the show or hide tween group of a flasher and counts how many of its tweens are still
 * running. When every show tween has finished, the callback passed to ShowFlasher runs once. When
 * every hide tween has finished, the GameObject is destroyed.
 */
using System;
using UnityEngine;


public class FlasherUI : MonoBehaviour
{
  [SerializeField]
  private GameObject ShowTweenTarget;
  [SerializeField]
  private GameObject HideTweenTarget;

  [SerializeField]
  private int ShowTweenGroup;
  [SerializeField]
  private int HideTweenGroup;

  private int _showTweenCount = 0;
  private int _hideTweenCount = 0;

  private Action _showCallback;

  void Start()
  {
    if(ShowTweenTarget == null)
    {
      Debug.LogError("FlasherUI --> showTween is null");
      return;
    }
    
    if(HideTweenTarget == null)
    {
      Debug.LogError("FlasherUI --> hideTween is null");
      return;
    }
  }

  public void ShowFlasher(System.Action callback)
  {
    var tweens = ShowTweenTarget.GetComponents<UITweener>().FilterByGroup(ShowTweenGroup);
    _showCallback = callback;
    _showTweenCount = 0;
    foreach(var t in tweens)
    {
      ++_showTweenCount;
      // The true flag makes the handler one-shot, so handlers do not pile up across repeated
      // shows.
      EventDelegate.Add(t.onFinished, OnShowFinished, true);
      t.PlayForward();
    }
  }

  private void OnShowFinished()
  {
    --_showTweenCount;
    // If the group has no tweens this handler never runs, and the callback is never invoked.
    if(_showTweenCount == 0)
    {
      _showCallback();
      _showCallback = null;
    }
  }

  public void HideFlasher()
  {
    var tweens = HideTweenTarget.GetComponents<UITweener>().FilterByGroup(HideTweenGroup);
    _hideTweenCount = 0;
    foreach(var t in tweens)
    {
      ++_hideTweenCount;
      EventDelegate.Add(t.onFinished, OnHideFinished, true);
      t.PlayForward();
    }
  }

  private void OnHideFinished()
  {
    --_hideTweenCount;
    if(_hideTweenCount == 0)
    {
      UnityEngine.Object.Destroy(this.gameObject);
    }
  }
}
