/*
 * Implements both the server consistency check extension and the safety server consistency check
 * as a no-op, so every check passes without reading its arguments. It declares no node filter and
 * no mapping extension ids. Every run method returns true or an OK feedback result for any CPU,
 * provider, provider list or model state it receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainServices;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;

using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;
using OpcUa.Itf.Interfaces.Services;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
    internal class IdleServerConsistencyCheck : ISafetyServerConsistencyCheck, IOpcUaServerConsistencyCheckExtension
    {
        #region IOpcUaServerConsistencyCheckExtension implementation
        public IEnumerable<string> NodeFilter
        {
            get { return Enumerable.Empty<string>(); }
        }

        public IEnumerable<Guid> MappingExtensionIds
        {
            get { return Enumerable.Empty<Guid>(); }
        }

        /// <summary>
        /// Returns the OK result for any object and model state, including null ones, because
        /// neither argument is read.
        /// </summary>
        public OpcUaNodeConsistencyCheckResult CheckConsistency(UaObject uaObject, OpcUaModelState modelState)
        {
            return OpcUaNodeConsistencyCheckResult.OkResult();
        }
        #endregion

        #region ISafetyServerConsistencyCheck implementation
        public bool RunSingleProviderCheck(IFCpu fCpu, IProviderData providerData)
        {
            return true;
        }

        /// <summary>
        /// The out parameter comes back as null, not as a filtered subset of providerDatas, so
        /// callers get only the OK state and must not enumerate it.
        /// </summary>
        public OpcUaFeedbackResult RunFrameCheck(IEnumerable<IProviderData> providerDatas, out IEnumerable<IProviderData> validProviderDatas)
        {
            validProviderDatas = null;
            return OpcUaFeedbackResult.From(OpcUaCheckState.OK);
        }

        public bool RunPreCheck(IMessagePathFactory compileFeedback, IFCpu fCpu)
        {
            return true;
        }

        public OpcUaFeedbackResult RunTransientSingleChecks(IFCpu fCpu, IProviderData providerData)
        {
            return OpcUaFeedbackResult.Ok;
        }

        public OpcUaFeedbackResult RunSingleCoreChecks(IFCpu fCpu, IFOpcUaProvider provider)
        {
            return OpcUaFeedbackResult.Ok;
        }
        #endregion
    }
}
