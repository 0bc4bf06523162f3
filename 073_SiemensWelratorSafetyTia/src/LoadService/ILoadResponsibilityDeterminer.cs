using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Why the fail-safe load service is responsible for a load; NotResponsible means the load is
    /// left to others.
    /// </summary>
    internal enum LoadResponsibilityReason
    {
        NotResponsible,
        OfflinePlcIsF,
        OnlinePlcIsF,
        StdPlcContainsFUdt,
        TargetContainsFUdt,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NotFPlc = 5,
    }

    internal interface ILoadResponsibilityDeterminer
    {
        /// <summary>
        /// Decides from both the load connection and the fail-safe connection.
        /// </summary>
        LoadResponsibilityReason GetLoadResponsibility(ILoadConnectionDecorator loadConnection, IFailsafeConnection fConnection);
    }
}
