using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore.Adaptors;
using UnityEngine;
using System.Xml.Serialization;
using com.calnero.xml;
using FluxCore;

/// <summary>
/// One instance per IdleRequest, created by Activator.CreateInstance, so subclasses need a public
/// parameterless constructor. Timing state lives only in memory.
/// </summary>
public abstract class IdleRequestActivatorBase
{
    protected IdleRequestBubbleUI idleRequestBubble; // created bubble ui instance
    private const string prefabpath = "Prefabs/Menu/IdleRequestBubble";

    /// <summary>
    /// Preparation abstract method
    /// </summary>
    /// <param name="paramDict">parameter dictinary can be taken from idlerequest ir file</param>
    public abstract void PrepareParameters(Dictionary<string, string> paramDict);

    /// <summary>
    /// This is called when a traced action is fired.
    ///
    /// i.e. when player completes a mini game, our mini game system sends
    /// a trace signal. IdleRequestManager finds the idle requests that trace
    /// this action and calls IdleRequest.Update, which then calls this
    /// abstract function that subclasses implement.
    /// </summary>
    /// <param name="paramDict">param dict can be taken from idlerequest ir file</param>
    public abstract void Update(Dictionary<string, string> paramDict);


    /// <summary>
    /// Cleared when showing fails. No code here sets it back to true.
    /// </summary>
    [XmlIgnore()]
    public bool isActive = true; // lives only between the session - non xml serializable
    [XmlIgnore()]
	protected int _chargingCount;
    [XmlIgnore()]
    protected DateTime _lastShown = default(DateTime);
    [XmlIgnore()]
    protected DateTime _lastTriggered = default(DateTime);

    /// <summary>
    /// Checks whether the idle request is active and both its show period and trigger period have passed.
    /// </summary>
    public virtual bool Check(IdleRequest ir)
    {
        if (!isActive)
        {
            return false;
        }

        // default(DateTime) lies far in the past, so both period checks pass before the first show
        // or trigger.
        if (_lastShown.AddMinutes(ir.LastShowPeriod) > Timestamp.GetServerDateTime())
        {
            return false;
        }

        // Period counts from the last traced action, so the request is held back right after the
        // player did what it suggests.
        if (_lastTriggered.AddMinutes(ir.Period) > Timestamp.GetServerDateTime())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Invoked when player clicks to the bubble, so that the
    /// player will be navigated to correct activity or minigame etc.
    /// </summary>
    public virtual void Guidance()
    {
        idleRequestBubble.Hide(true);
    }


    /// <summary>
    /// Creats a new idle request UI instance and assigns its thumbnail to the default icon.
    /// </summary>
    /// <param name="ir"></param>
    public virtual void Show(IdleRequest ir)
    {
        // Set before the UI is built, so even a failing show starts the LastShowPeriod cooldown.
        _lastShown = Timestamp.GetServerDateTime();
        _chargingCount = 0;

        GameObject guide = Extensions.AddChild(UIAnchor.Side.Top, IdleRequestActivatorBase.prefabpath);
        // Components are added before IdleRequestBubbleUI because its Awake reads UIFollowTarget
        // and TweenScale as soon as it is added.
        NGUITools.AddMissingComponent<UIFollowTarget>(guide);
        NGUITools.AddMissingComponent<TweenScale>(guide);
        idleRequestBubble = NGUITools.AddMissingComponent<IdleRequestBubbleUI>(guide);
        idleRequestBubble.idleRequest = ir;
        if (idleRequestBubble.Button == null)
            idleRequestBubble.Button = guide.AddComponent<UIButton>();

        // Exceptions from Guidance are logged and not rethrown out of the click handler.
        EventDelegate.Add(idleRequestBubble.Button.onClick, () =>
        {
            try
            {
            this.Guidance();
            }
            catch (Exception)
            {
                FluxCore.SingletonComponent<LogManager>.Instance.logError(
                "Unknown Error: " + idleRequestBubble.idleRequest.Name
                , LogPriority.Error
                , typeof(IdleRequestActivatorBase).Name
                , "Guidance");
            }

        });

        this.ShowThumbnail(ir.Thumbnail);
    }

    /// <summary>
    /// Subclasses pass their own sprite here. Any failure, including in Show, disables the request.
    /// </summary>
    public virtual void ShowThumbnail(SpritePath thumbnail)
    {
        try
        {
            if (idleRequestBubble.Icon != null)
                ManagerBase<AtlasManager>.Instance.SetSprite(idleRequestBubble.Icon, thumbnail, null);
            idleRequestBubble.Show();
        }
        catch
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError(
              "Idle request Icon missing: " + idleRequestBubble.idleRequest.Name
              , LogPriority.Error);
            this.isActive = false;
        }
    }
}
