/*
 * Builds Tagtable wrappers for tag table core objects. Each wrapper combines the object factory, a
 * CPU wrapper from the base builder and the safety tag service.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.TagService;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class TagtableBuilder : FailsafeCoreObjectBuilder
    {
        private ISafetyTagService m_SafetyTagService;

        public TagtableBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, ISafetyTagService safetyTagService)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Stored without a null check, so a null service is passed on to each tag table.
            m_SafetyTagService = safetyTagService;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(EAMTZTagTableData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // CreateCpuWrapper receives the tag table's own core object, so the wrapper is derived
            // per object.
            return new Tagtable(coreObject, FailsafeObjectFactory, CreateCpuWrapper(coreObject), m_SafetyTagService);
        }
    }
}
