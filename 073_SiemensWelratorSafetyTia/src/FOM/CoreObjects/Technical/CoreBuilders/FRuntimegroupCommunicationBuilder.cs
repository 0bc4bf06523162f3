/*
 * Wraps runtime-group communication info objects. Besides the core object and the factory, the
 * wrapper receives a CPU wrapper that the base builder's CreateFCpuWrapper produces from the same
 * core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FRuntimegroupCommunicationBuilder : FailsafeCoreObjectBuilder
    {
        public FRuntimegroupCommunicationBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                        IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
                                : base(failsafeObjectFactory,
                                           fomTechnicalCoreObjectsBlFactory)
        {
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(RuntimegroupCommunicationInfo));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // CreateFCpuWrapper is evaluated as an argument, so it runs before the
            // FRuntimegroupCommunication constructor, and a failure there stops the wrapper from
            // being created.
            return new FRuntimegroupCommunication(coreObject, FailsafeObjectFactory, CreateFCpuWrapper(coreObject));
        }
    }
}
