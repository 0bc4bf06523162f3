using OpcUa.Itf.Interfaces.ProductExtension.Server;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension.CompileJob;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.OpcUa.Server;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Supplies the OPC UA safety rules to the safety compiler's semantic check.
    /// </summary>
    internal class SemanticCheckExtension : AbstractDlc, ISemanticCheckExtension
    {
        private SemanticCheckExtension() { }

        protected override void OnPostAttach()
        {
            // Registration must happen after attach so the ServerService getter can resolve it
            // when program rules are created.
            Register<IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");
        }

        private IServerService ServerService { get { return Resolve<IServerService>(); } }

        public IEnumerable<ISemanticRule> BlockSemanticCheckRules()
        {
            yield return new IsConsumerUsedByMultipleRtgsCheck();
        }

        /// <summary>
        /// Rules are produced lazily; ProviderCoreConsistencyCheck resolves the server service only
        /// when enumeration reaches it.
        /// </summary>
        public IEnumerable<ISemanticRule> GetProgramSemanticRules()
        {
            yield return new IsProviderUnusedCheck();
            yield return new IsFastCommissioningUsed();
            yield return new IsProviderUsedByMultipleRtgsCheck();
            yield return new ProviderCoreConsistencyCheck(ServerService);
            yield return new IsStationUploadEnabledCheck();
        }

    }
}
