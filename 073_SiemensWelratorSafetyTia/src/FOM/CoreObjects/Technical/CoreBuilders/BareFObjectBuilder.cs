/*
 * Wraps any non-null core object as a bare failsafe object by pairing an acceptance check with a
 * creation step on the shared builder base.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class BareFObjectBuilder : FailsafeCoreObjectBuilder
    {
        public BareFObjectBuilder(IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory) : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Accepts on non-null alone, with no type test, unlike the type-specific builders
            // beside it.
            return coreObject != null;
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Only the failsafe object factory is passed to the new object, not the technical BL
            // factory that the base also holds.
            return new BareFObject(coreObject, FailsafeObjectFactory);
        }
    }
}
