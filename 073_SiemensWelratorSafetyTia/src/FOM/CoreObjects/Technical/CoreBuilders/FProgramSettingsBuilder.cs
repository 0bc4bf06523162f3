/*
 * Wraps core objects of the FailsafeProgramSettings type into FProgramSettings objects. Creation
 * first resolves the failsafe CPU for the object's target through the failsafe object factory. It
 * then asks the technical factory for program block ranges built from the same core object and
 * that CPU, so the CPU must be obtained before the ranges. The three extra collaborators are
 * stored as given and passed to every settings object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FProgramSettingsBuilder : FailsafeCoreObjectBuilder
    {
        public FProgramSettingsBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                       IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                                       IInterfaceCommonFactory interfaceCommonFactory,
                                       IFailsafeKnowHowFactory knowHowFactory,
                                       IFomTransientStorage fomTransientStorage)
            : base(failsafeObjectFactory,
                   fomTechnicalCoreObjectsBlFactory)
        {
            // None of these three is checked, so a null collaborator is passed on as null to each
            // settings object.
            m_InterfaceCommonFactory = interfaceCommonFactory;
            m_KnowHowFactory = knowHowFactory;
            m_FomTransientStorage = fomTransientStorage;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(FailsafeProgramSettings));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // The CPU is looked up from the settings' target and then reused for both the block
            // ranges and the settings object.
            var fcpu = FailsafeObjectFactory.Create<IFCpu>(coreObject.GetTarget());
            var programBlockRanges = FomTechnicalCoreObjectsBlFactory.CreateProgramBlockRanges(coreObject, fcpu);
            return new FProgramSettings(
                coreObject, 
                programBlockRanges, 
                fcpu, 
                m_InterfaceCommonFactory,
                m_KnowHowFactory, 
                FailsafeObjectFactory, 
                m_FomTransientStorage
            );
        }

        private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
        private readonly IFailsafeKnowHowFactory m_KnowHowFactory;
        private readonly IFomTransientStorage m_FomTransientStorage;
    }
}
