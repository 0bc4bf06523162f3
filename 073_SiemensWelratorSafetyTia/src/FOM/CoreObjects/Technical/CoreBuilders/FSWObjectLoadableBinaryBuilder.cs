/*
 * Matches loadable software-object data by type and wraps it in FSWObjectLoadableBinary, the
 * software counterpart of the hardware binary builder. All constructor arguments go to the base
 * class.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FSWObjectLoadableBinaryBuilder : FailsafeCoreObjectBuilder
    {
        public FSWObjectLoadableBinaryBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                        IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
                                : base(failsafeObjectFactory,
                                       fomTechnicalCoreObjectsBlFactory)
        { }

        protected override bool CanHandleCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // LoadableSWObjectS7Data resolves through the DomainModel import. No safety-subtype
            // filter is applied, so every object of that type qualifies.
            return coreObject.IsTypeOf(typeof(LoadableSWObjectS7Data));
        }

        protected override IFObject CreateFailsafeCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
        {
            IFObject fsWObjectLoadableBinary = new FSWObjectLoadableBinary(coreObject, FailsafeObjectFactory);
            return fsWObjectLoadableBinary;
        }
    }
}
