using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FluxCore;
using com.calnero.xml;
using com.calnero.tracer;

/// <summary>
/// Represents the actual information of an activity modelled from
/// the typeCollection data.
/// </summary>
public class IdleRequest
{
    ////////////////////////////////////////////////////////////////////////////
    // XML serialized fields
    ////////////////////////////////////////////////////////////////////////////

    public int AnimationId;
    public int Id;
    /// <summary>
    /// DO NOT USE THIS VARIABLE! It's only marked as XmlIgnore because we need
    /// its data type:IdleRequestActivatorBase.
    /// This data will be injected after typeCollection completely loaded, according to
    /// its type name.
    /// </summary>
    [XmlIgnore()]
    public IdleRequestActivatorBase idleRequestActivator;

    /// <summary>
    /// Minutes since this request was last shown before it may show again, e.g. 30 means a bubble
    /// shown at 10:00 is held back until 10:30.
    /// </summary>
    public int LastShowPeriod;
    public string Name;
    /// <summary>
    /// Minutes since the last traced action before it may show. See IdleRequestActivatorBase.Check.
    /// </summary>
    public int Period;
    /// <summary>
    /// Only requests that pass Check at the highest priority become candidates, and ties are picked
    /// at random.
    /// </summary>
    public int Priority;
    public SpritePath Thumbnail;

    /// <summary>
    /// DO NOT USE THIS VARIABLE! It's only marked as XmlIgnore because we need
    ///  it data type:IdleRequestType.
    /// This data will be injected after typeCollection completely loaded, according to
    /// its TypeId
    /// </summary>
    [XmlIgnore()]
    public IdleRequestType Type;

    /// <summary>
    /// Selects the IdleRequestType whose Name is the activator class created by reflection.
    /// </summary>
    public int TypeId;

    /// <summary>
    /// Keys must be unique, because MatchIdleRequestTypes copies them with Dictionary.Add.
    /// </summary>
    [XmlArray("IdleRequestParameters")]
    [XmlArrayItem("IdleRequestParameter")]
    public List<KeyValue<string, string>> IdleRequestParameters = new List<KeyValue<string, string>>();

    ////////////////////////////////////////////////////////////////////////////
    //
    //  This is for performance reason.
    //  Serializing Idle classes into XML by using Dictionaries needs additional
    //  work. To avoid this, ParameterList (which is read from xml file) is
    //  converted into ParameterDict here manually.
    //
    ////////////////////////////////////////////////////////////////////////////
    [XmlIgnore()]
    public Dictionary<string, string> IdleRequestParametersDict = new Dictionary<string, string>();

    /// <summary>
    /// List of Action Constants that defines Traceable Actions.
    /// e.g. IdleRequest will be shown up after player completes his mini game.
    /// But we can't show this idle request if the action outcome is negative
    /// (e.g. failure during mini game). So, we need this "Trace" list in the XML (.ir) file.
    /// </summary>
    [XmlArray("TraceActions")]
    [XmlArrayItem("TraceAction")]
    public List<TraceableActionTypes> TraceActions = new List<TraceableActionTypes>();



    /// <summary>
    /// Compare method to check whatever the guide is loadable or not.
    /// </summary>
    public bool Check()
    {
        // Requires the activator injected by MatchIdleRequestTypes. It stays null when TypeId
        // matches no type.
        return (idleRequestActivator.Check(this));
    }

    /// <summary>
    /// Show method to display the guide to user
    /// </summary>
    public void Show()
    {
        try
        {
            idleRequestActivator.Show(this);
        }
        catch (Exception)
        {
            // Any exception disables this request for the rest of the session, since isActive is
            // not serialized.
            this.idleRequestActivator.isActive = false;
            FluxCore.SingletonComponent<LogManager>.Instance.logError(
                "Unknown Error: " + this.Name
                , LogPriority.Error
                , typeof(IdleRequest).Name
                , "Show");
        }
    }

    /// <summary>
    /// Runs everytime a traced action related to this idle request is fired.
    /// </summary>
    public void Update(Dictionary<string, string> paramDict)
    {
        // Called by IdleRequestManager for each traced action listed in TraceActions.
        idleRequestActivator.Update(paramDict);
    }
}
