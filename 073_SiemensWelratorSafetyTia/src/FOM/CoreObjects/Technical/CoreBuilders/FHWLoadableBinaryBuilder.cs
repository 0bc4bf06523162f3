/*
 * Turns loadable hardware-configuration data into its failsafe wrapper. CanHandleCoreObject
 * matches on a type check alone, and CreateFailsafeCoreObject passes the object factory and the
 * core object to a new FHWLoadableBinary. The builder keeps nothing itself, because both
 * constructor arguments go to the base.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using LoadableHWConfigurationS7Data = global::Siemens.Welrator.Lang.Model.Blocks.LoadableHWConfigurationS7Data;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FHWLoadableBinaryBuilder : FailsafeCoreObjectBuilder
    {
        public FHWLoadableBinaryBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                    IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
                                : base(failsafeObjectFactory, 
                                       fomTechnicalCoreObjectsBlFactory)
        { }

        protected override bool CanHandleCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // Only the runtime type of the core object is checked, with no safety-subtype test.
            return coreObject.IsTypeOf(typeof(LoadableHWConfigurationS7Data));
        }

        protected override IFObject CreateFailsafeCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            return new FHWLoadableBinary(FailsafeObjectFactory, coreObject);
        }

    }
}
