/*
 * Hands out compile and consistency-check extensions for a given controller id. When the extension
 * is attached, it registers a server service and a compile tracker by type-name string. Each
 * request is then delegated to the resolved server service, and the compile extension also
 * receives the tracker's active compile ids.
 */
using System;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Compile;

namespace Siemens.Welrator.Safety.OpcUa.Server.Integration
{
    /// <summary>
    /// Primary OPC extension to OPC UA.
    /// </summary>
    internal class OpcServerExtension : AbstractDlc, IOpcServerExtension
    {
        /// <summary>
        /// See <see cref="AbstractDlc"/>
        /// </summary>
        protected override void OnPostAttach()
        {
            // Both implementations are given as type-name strings rather than type references; the
            // two properties below resolve them.
            Register<IServerService>("Siemens.Simatic.Safety.OpcUa.Server.ServerService");
            Register<ISafetyCompileTracker>("Siemens.Simatic.Safety.OpcUa.Base.Compile.SafetyCompileTracker");
        }

        /// <summary>
        /// This property is expression-bodied, so the service is resolved on every access rather
        /// than cached in a field.
        /// </summary>
        protected IServerService ServerService => Resolve<IServerService>();

        protected global::Siemens.Welrator.Safety.OpcUa.Base.Compile.ISafetyCompileTracker SafetyCompileTracker => Resolve<ISafetyCompileTracker>();

        public virtual IOpcUaServerCompileExtension GetCompileExtension(string controllerId)
        {
            // An empty id is rejected here as well as null, and both cases surface as
            // ArgumentNullException; the consistency-check method below rejects only null.
            if (string.IsNullOrEmpty(controllerId))
            {
                throw new ArgumentNullException(nameof(controllerId));
            }
            // The tracker's active compile ids are read at call time and passed along with the
            // controller id.
            return ServerService.GetCompileExtension(controllerId, SafetyCompileTracker.ActiveCompileIds);
        }

        public virtual IOpcUaServerConsistencyCheckExtension GetConsistencyCheckExtension(string controllerId)
        {
            if (controllerId == null)
            {
                throw new ArgumentNullException(nameof(controllerId));
            }
            return ServerService.CreateConsistencyCheck(controllerId);
        }
    }
}
