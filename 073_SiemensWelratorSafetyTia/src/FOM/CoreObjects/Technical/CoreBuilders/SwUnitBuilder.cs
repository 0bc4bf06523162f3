/*
 * Recognises software unit core objects through a facade obtained for the object's target. Each
 * match is wrapped in a Cores.SwUnit that keeps both factories from the base builder.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    // creates FLX FOM object out of a core SW unit
    internal class SwUnitBuilder : FailsafeCoreObjectBuilder
    {
        public SwUnitBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // A new facade is requested from the FomTechnicalCoreObjectsBlFactory on each check,
            // built from coreObject.GetTarget(). It is then asked whether the object itself is of
            // the SW unit data type.
            return FomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(coreObject.GetTarget()).IsSwUnitDataType(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new Cores.SwUnit(coreObject, FailsafeObjectFactory, FomTechnicalCoreObjectsBlFactory);
        }
    }
}
