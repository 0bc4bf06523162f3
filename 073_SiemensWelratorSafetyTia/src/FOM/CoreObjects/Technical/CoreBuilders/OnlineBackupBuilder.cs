/*
 * Turns core objects of the domain model's OnlineBackupData type into OnlineBackup objects. Only
 * the failsafe object factory is passed on, not the FomTechnicalCoreObjectsBlFactory.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    // building FLX OnlineBackups
    internal class OnlineBackupBuilder : FailsafeCoreObjectBuilder
    {
        public OnlineBackupBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // The match rests on this one type test, with no folder or facade lookup, so every
            // object of this type is accepted.
            return coreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.OnlineBackupData));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new OnlineBackup(coreObject, FailsafeObjectFactory);
        }
    }
}
