/*
 * Builds Udt wrappers for user data type core objects. Three services are required and checked at
 * construction. Together with the two factories from the base, they are passed unchanged to every
 * Udt created. Both overrides are sealed, so a subclass cannot change which objects qualify or
 * what is built for them.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.TagService;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    class UdtBuilder : FailsafeCoreObjectBuilder
    {
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IXRefInformation m_XRefInformation;
        private readonly ISafetyTagService m_SafetyTagService;

        public UdtBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IXRefInformation xRefInformation, ISafetyTagService safetyTagService)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Each dependency is checked separately, so the exception names the missing one. No
            // field is stored until all three checks pass.
            if (failsafeKnowHowFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
            }

            if (xRefInformation == null)
            {
                throw new ArgumentNullException(nameof(xRefInformation));
            }

            if (safetyTagService == null)
            {
                throw new ArgumentNullException(nameof(safetyTagService));
            }

            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
            m_XRefInformation = xRefInformation;
            m_SafetyTagService = safetyTagService;
        }

        protected sealed override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Type is the only criterion; no safety subtype or classifier test applies.
            return coreObject.IsTypeOf(typeof(UserTypeData));
        }

        protected sealed override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Each call creates a new Udt, and all of them share the services held by the builder.
            return new Udt(coreObject, m_FailsafeKnowHowFactory, FailsafeObjectFactory,
                FomTechnicalCoreObjectsBlFactory, m_XRefInformation, m_SafetyTagService);
        }
    }
}
