using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Check if the access to the F-peripheral inputs and outputs is channel compliant.
    /// </summary>
    internal class SyntaxCheckRuleAddressChannelCompliant : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        private IFCpu FCpu { get; }

        private IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        public SyntaxCheckRuleAddressChannelCompliant(IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper, IFCpu fCpu, IFailsafeKnowHowFactory failsafeKnowHowFactory) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            FCpu = fCpu;
            FailsafeKnowHowFactory = failsafeKnowHowFactory;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            if (!TryGetSimpleAccessWrapper(IdentWrapper, out var simpleAccessWrapper) ||
                !IdentHasRelevantOperandRange(simpleAccessWrapper, OperandRange.I, OperandRange.Q))
            {
                return result;
            }

            // Fetched once per Validate call and shared by the module lookup and the compliance
            // check.
            var addressModuleKnowHow =
                FailsafeKnowHowFactory.GetAddressModuleKnowHow(FCpu.ExtractEncapsulatedCoreObject());
            // The && short-circuit runs the compliance check only when a module was found. A true
            // return is what produces the message. Only feedbackDescriptions[0] is reported, so
            // the list must hold at least one entry whenever true is returned.
            if (TryGetFModule(addressModuleKnowHow, simpleAccessWrapper, out var fModule) &&
                addressModuleKnowHow.CheckFPeripherieAccessChannelCompliance(simpleAccessWrapper, fModule, FCpu, out var feedbackDescriptions))
            {
                result.MessageCell = GenerateMessage(feedbackDescriptions[0]);
            }

            return result;
        }

        /// <summary>
        /// Takes the start address of the access from the know-how and searches this CPU's
        /// F-modules for that peripheral address. It returns false when nothing is found, and then
        /// the access goes unchecked.
        /// </summary>
        private bool TryGetFModule(IAddressModuleKnowHow addressModuleKnowHow, ISimpleAccessWrapper simpleAccessWrapper, out IFModule fModule)
        {
            IFailsafeAddress startAddress = addressModuleKnowHow.GetStartAdr(simpleAccessWrapper);
            fModule = addressModuleKnowHow.FindFModuleByPeripherieAddress(FCpu, startAddress);
            return fModule != null;
        }
    }
}
