/*
 * Wraps core objects of the FSignature model type in FModuleSignature objects. The type test in
 * CanHandleCoreObject is the only filter. Creation passes the core object first and the failsafe
 * object factory second, which is the reverse of the order FHWLoadableBinary takes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FModuleSignatureBuilder : FailsafeCoreObjectBuilder
    {
        public FModuleSignatureBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                    IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
                                : base(failsafeObjectFactory,
                                       fomTechnicalCoreObjectsBlFactory)
        { }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(FSignature));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Each call builds a new wrapper, and nothing is cached in the builder.
            IFObject fModuleSignature = new FModuleSignature(coreObject, 
                                                             FailsafeObjectFactory);
            return fModuleSignature;
        }
    }
}
