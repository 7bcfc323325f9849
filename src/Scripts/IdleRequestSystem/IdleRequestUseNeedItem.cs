/*
 * Idle request that appears only while its configured need is at critical level. It shows that
 * need's sprite instead of the configured thumbnail, and only traces that name the same need count
 * as triggers.
 */
using FluxCore.Adaptors;
using System.Collections.Generic;
using com.calnero.xml;

public class IdleRequestUseNeedItem : IdleRequestActivatorBase
{
    private string NeedName;

    public IdleRequestUseNeedItem() : base(){ }

    public override bool Check(IdleRequest ir)
    {
        return (base.Check(ir) && ManagerBase<NeedManager>.Instance.IsNeedInCriticalLevel(NeedName));
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    {
        NeedName = paramDict["NeedName"];
    }

    public override void ShowThumbnail(SpritePath thumbnail)
    {
        // The button's own sprite is disabled, when there is one, so that only the need icon is
        // visible.
        if (this.idleRequestBubble.Button.gameObject.GetComponent<UISprite>() != null)
            this.idleRequestBubble.Button.gameObject.GetComponent<UISprite>().enabled = false;

        base.ShowThumbnail(Util.GetNeedSprite(NeedName));
    }

    public override void Update(Dictionary<string, string> paramDict)
    {
        // The trace must carry a NeedName key, or the lookup throws.
        if (paramDict["NeedName"] == this.NeedName)
        {
            this._chargingCount += 1;
            this._lastTriggered = Timestamp.GetServerDateTime();
        }
    }
}
