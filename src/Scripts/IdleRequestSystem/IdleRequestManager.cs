using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;
using com.calnero.managers;
using com.calnero.tracer;


/// <summary>
/// Loads the XML collections, attaches activators, forwards traced actions and picks one bubble to
/// show.
/// </summary>
public class IdleRequestManager : BaseManager<IdleRequestManager>, ITracerMember
{
    public IdleRequestCollection idleRequestCollection;
    private IdleRequestTypeCollection typeCollection;
    private int maxPriority;

    /// <summary>
    /// trace to model dictionary.
    /// traceToIdleRequests dictionary contains the information about the trace action type -> idlerequestList
    /// IdleRequestList contains idle request objects which has 'TraceAction' tags.
    /// If this trace is fired i.e. UseTracedAction() is called, then targeted IdleRequests
    /// will be updated.
    /// </summary>
    private readonly Dictionary<TraceableActionTypes, List<IdleRequest>> traceToIdleRequestDict
        = new Dictionary<TraceableActionTypes, List<IdleRequest>>();

    /// <summary>
    /// Reused on every call to avoid allocating a list each time.
    /// </summary>
    private readonly List<IdleRequest> tmpIdles = new List<IdleRequest>();

    /// <summary>
    /// Actions with no registered request are ignored. paramDict goes unchanged to every matching
    /// request.
    /// </summary>
    public void UseTracedAction(TraceableActionTypes traceableActionTypes, Dictionary<string, string> paramDict)
    {
        if (traceToIdleRequestDict != null)
        {
            if (traceToIdleRequestDict.ContainsKey(traceableActionTypes))
            {
                foreach (var ir in traceToIdleRequestDict[traceableActionTypes])
                {
                    ir.Update(paramDict);
                }
            }
        }
    }



    public void ShowIdleRequest()
    {
        // Nothing is shown until the manager is ready and Time.time has reached idleStartTime.
        if (!IsReady() || Time.time < idleRequestCollection.idleStartTime)
            return;
        
        this.tmpIdles.Clear();
        // Starts at -1 so priority 0 qualifies. Example: passing priorities 2, 5, 5 leave the two
        // 5s, and one is picked at random.
        this.maxPriority = -1;

        foreach (var ir in idleRequestCollection.IdleRequestList)
        {
            // Some activators pick a random item inside Check, and the second call in the else
            // branch picks again. Show uses whatever the last Check stored.
            if (ir.Check() && ir.Priority > maxPriority)
            {
                this.tmpIdles.Clear();
                this.tmpIdles.Add(ir);
                this.maxPriority = ir.Priority;
            }
            else if (ir.Check() && ir.Priority == maxPriority)
            {
                this.tmpIdles.Add(ir);
            }
        }

        if (this.tmpIdles.Count != 0)
        {
            this.tmpIdles[new System.Random().Next(0,this.tmpIdles.Count)].Show();
        }
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
        // Updates arrive through ITracerMember only, so delegate subscription is not supported.
        throw new NotSupportedException();
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        throw new NotSupportedException();
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<IdleRequestTypeCollection>("IdleRequestTypes", loadedTypes => { typeCollection = loadedTypes; });
        ReadCollection<IdleRequestCollection>("IdleRequests", loadedQCollection => { idleRequestCollection = loadedQCollection; });

        // Both reads are asynchronous, and matching needs both collections.
        yield return new WaitWhile(IsWaitingAnyAsset);
        MatchIdleRequestTypes();
        // Subscribed only after matching, so traced actions never arrive before
        // traceToIdleRequestDict is filled.
        SingletonComponent<TraceService>.Instance.SubscribeForTraceEvents(this);
        SetManagerReady();
        yield return null;
    }

    /// <summary>
    /// 1- Matches every idlerequests item with their parameters and idlerequest behaviours
    /// So, once this operation is done, all idle requests have the data from
    /// their ir.xml files and have their behaviours.
    /// 2- Matches tracing system with idle requests.
    /// i.e. When a minigame is finished, a trace action is sent with the game name,
    /// and traceToIdleRequestDict is used to find related IdleRequests.
    /// </summary>
    private void MatchIdleRequestTypes()
    {
        foreach (IdleRequest ir in idleRequestCollection.IdleRequestList)
        {
            ir.Type = this.typeCollection.GetIdleRequestType(ir.TypeId);
            // Requests with an unknown TypeId get no activator, parameters or trace registration.
            if (ir.Type == null) { continue; }
            // Type.Name must resolve through Type.GetType. A null type makes CreateInstance throw
            // and stops initialization.
            ir.idleRequestActivator = Activator.CreateInstance(System.Type.GetType(ir.Type.Name)) as IdleRequestActivatorBase;

            //put the key-value from List<KeyValue<string,string>> to dictionary
            foreach (var kv in ir.IdleRequestParameters)
            {
                // Throws on a duplicate parameter key.
                ir.IdleRequestParametersDict.Add(kv.Key, kv.Value);
            }
            ir.idleRequestActivator.PrepareParameters(ir.IdleRequestParametersDict);


            //2- Matching tracing system with idle requests
            foreach (TraceableActionTypes tat in ir.TraceActions)
            {
                // A request that lists the same action twice is registered twice and updated twice
                // per trace.
                if (traceToIdleRequestDict.ContainsKey(tat))
                {
                    traceToIdleRequestDict[tat].Add(ir);
                }
                else
                {
                    traceToIdleRequestDict.Add(tat, new List<IdleRequest> { ir });
                }
            }
        }
    }
}
