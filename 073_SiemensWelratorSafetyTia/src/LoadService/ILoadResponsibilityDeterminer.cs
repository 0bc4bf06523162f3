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
    }

    internal interface ILoadResponsibilityDeterminer
    {
        /// <summary>
        /// Decides from both the load connection and the fail-safe connection.
        /// </summary>
        LoadResponsibilityReason GetLoadResponsibility(ILoadConnectionDecorator loadConnection, IFailsafeConnection fConnection);
    }
}
