/*
 * Generic base for singleton managers. The static Instance finds an existing T in the scene, or
 * else adds a T to a GameObject named "_" plus the type name, creating that object if needed. The
 * Init override keeps the manager across scene loads, tags it, lets subclasses fill
 * prioritizedBundles, then passes them to AssetBundleManager and waits for IsReadyForSubscription
 * before starting InitializeManager. Subclasses call SetManagerReady when done, which sets the
 * ready flag and saves. Pause and quit save only while the manager is ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using SyviTec;


public abstract class ManagerBase<T> : TimeRegister, IManager
  where T:TimeRegister, IManager
{
  #region Static Fields and Methods
  
  protected int initializedBundleCounter = 0;
  protected bool isReady = false;
  
  public List<string> prioritizedBundles = new List<string>();

  private static T instance;
  public static T Instance
  {
    get
    {
      // Lookup is lazy and cached; OnDestroy clears the cache so the next access searches again.
      if (instance == null)
      {
        instance = (T)GameObject.FindObjectOfType(typeof(T));
        if ( instance == null )
        {
          string managerName = "_" + typeof(T).ToString();
          GameObject managerGameObject = GameObject.Find(managerName);
          if ( managerGameObject == null )
          {
            managerGameObject = new GameObject();
            managerGameObject.name = managerName;
          }
          instance = managerGameObject.AddComponent<T>();
        }
      }
      return instance;
    }
  }
  
  public static bool IsManagerActive()
  {
    // Reads the cached field directly, so unlike Instance it never creates a manager.
    return (instance!=null);
  }
  
  public static bool IsManagerActiveAndReady()
  {
    // Short-circuits, so asking whether a manager is ready does not create one.
    return IsManagerActive () && Instance.IsReady ();
  }

  public static IEnumerator WaitForActivation(Action callback = null)
  {
    // Checked every frame until a manager exists and IsReady returns true; then the optional
    // callback runs.
    yield return new WaitUntil(IsManagerActiveAndReady);
    if(callback != null)
    {
      callback();
    }
  }
  
  #endregion Static Fields and Methods
  
  protected bool sendToServerImmediately = true;
  
  public virtual void SetManagerReady()
  {
    isReady = true;

    Save();
  }
  
  protected virtual void Awake ()
  {
    // Reading Instance caches the singleton the first time any manager of this type wakes.
    if (Instance == null)
      Debug.LogError ("Awake Error -->", this);
  }
  
  protected override void Init ()
  {
    base.Init ();
    
    DontDestroyOnLoad (this);
    
    gameObject.tag = "Manager";
    
    InitializeRequiredBundles();
    
    StartCoroutine(CheckRequiredBundles());
  }

  public virtual void InitializeRequiredBundles()
  {

  }
  
  public virtual bool IsReady()
  {
    return isReady;
  }
  
  public abstract IEnumerator InitializeManager ();
  
  public virtual void Save ()
  {
  }

  public virtual void CancelSubscription()
  {
  }
  
  public virtual void Subscribe()
  {
  }

  // Save if Does not await application restart!
  protected virtual void OnApplicationPause (bool pauseStatus)
  {
    // Saves only when going into the background, not when resuming.
    if (pauseStatus && IsManagerActiveAndReady ())
      Save ();
  }
  
  protected override void OnApplicationQuit ()
  {
    if (IsManagerActiveAndReady ())
      Save();
    
    base.OnApplicationQuit ();
  }
  
  protected override void OnDestroy ()
  {
    base.OnDestroy();

    //Because we are going to destroy the game object, we have to remove the reference we got,
    //if we didn't to this, next call to Instance would give us an object which is destroyed.
    instance = null;
  }



  private IEnumerator CheckRequiredBundles()
  {
    AssetBundleManager.Instance.AddPrioritizedBundles(prioritizedBundles);
    
    yield return new WaitUntil(() => { 
      return AssetBundleManager.Instance.IsReadyForSubscription;
    });
    
    StartCoroutine(InitializeManager());
  }
}
