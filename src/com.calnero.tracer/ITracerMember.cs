using System.Collections.Generic;

namespace com.calnero.tracer
{
    /// <summary>
    /// A member of the TraceService: told of every traced action with the parameters it came with.
    /// </summary>
    public interface ITracerMember
    {
        void UseTracedAction(TraceableActionTypes traceableActionTypes, Dictionary<string, string> paramDict);
    }
}
