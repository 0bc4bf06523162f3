/*
 * Accepts online code blocks and online data blocks that are of the safety subtype. Each is
 * wrapped in an FomOnlineBlock that also receives the IECPL info facade held by the builder.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FomOnlineBlockBuilder : FailsafeCoreObjectBuilder
    {
        public FomOnlineBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                     IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                                     IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // The facade is stored without a null check, and this assignment always replaces the
            // field's null initialiser.
            m_IecplFacade = iecplFacade;
        }
        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            var objectType = coreObject.GetObjectType();
            // The object type is tested first, so the safety-subtype query only runs for online
            // code or data blocks.
            return (objectType.IsTypeOf(typeof(OnlineCodeBlockData)) || objectType.IsTypeOf(typeof(OnlineDataBlockData))) &&
                    coreObject.IsSafetySubtype();
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            return new FomOnlineBlock(coreObject, FailsafeObjectFactory, m_IecplFacade);
        }
        private Siemens.Welrator.PlcLanguages.BlockLogic.IIecplInfoPublicFacade m_IecplFacade = null;
    }
}
