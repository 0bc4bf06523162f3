/*
 * Recognises library core objects typed as TypeObjectBase or ByCopyVersionObject and wraps each
 * one as a GeneralFailsafeLibraryObject. The wrapper gets the failsafe object factory held by the
 * base builder.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class GeneralLibraryObjectBuilder : FailsafeCoreObjectBuilder
    {
        public GeneralLibraryObjectBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        /// <summary>
        /// Either type is enough for a match. The short-circuit or runs the ByCopyVersionObject
        /// test only when the TypeObjectBase test fails.
        /// </summary>
        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            return coreObject.IsTypeOf(typeof(TypeObjectBase)) || coreObject.IsTypeOf(typeof(ByCopyVersionObject));
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new GeneralFailsafeLibraryObject(coreObject, FailsafeObjectFactory);
        }
    }
}
