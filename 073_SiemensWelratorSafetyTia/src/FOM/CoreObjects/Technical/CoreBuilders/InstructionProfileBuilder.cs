/*
 * Builds an InstructionProfile wrapper for core objects of type InstructionProfileData. Each
 * wrapper receives the object factory and the instruction profile service.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Lang.Model.Libraries;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// Erstellt InstructionProfile Objekt.
    /// </summary>
    class InstructionProfileBuilder : FailsafeCoreObjectBuilder
    {
        private readonly IInstructionProfileService m_InstructionProfileService;

        public InstructionProfileBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IInstructionProfileService instructionProfileService)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Stored without a null check, so a null service is passed on to each created profile.
            m_InstructionProfileService = instructionProfileService;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Selection is by object type alone, with no subtype or classifier check.
            return coreObject.IsTypeOf(typeof(InstructionProfileData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Each call creates a new profile, and the builder keeps no per-object state.
            return new InstructionProfile(coreObject, FailsafeObjectFactory, m_InstructionProfileService);
        }
    }
}
