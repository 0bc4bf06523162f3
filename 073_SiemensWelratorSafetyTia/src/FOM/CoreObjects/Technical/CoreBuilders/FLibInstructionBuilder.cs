/*
 * Turns instruction proxies into failsafe library instruction objects. The check accepts a core
 * object only when it is an instruction proxy, is not a TRef, and its lookup in the target's PLC
 * library returns a VelvoTroLibInstruction. Creation repeats the same lookup instead of caching
 * it, and it relies on the check having passed for that object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// Recognises library instruction proxies that resolve to an VelvoTroLibInstruction in the PLC
    /// library of their target.
    /// </summary>
    internal class FLibInstructionBuilder : FailsafeCoreObjectBuilder
    {
        private IIecplTargetPublicFacade IecplTargetPublicFacade { get; }
        /// <summary>
        /// The target facade is stored without a null check, so a null value only fails when one of
        /// the methods below calls it.
        /// </summary>
        internal FLibInstructionBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IIecplTargetPublicFacade iecplTargetPublicFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            IecplTargetPublicFacade = iecplTargetPublicFacade;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // Because of the null-conditional, a null target info yields false instead of
            // throwing. A target info of some other type makes the cast throw. The is test rejects
            // any other library entry, including null.
            return coreObject.IsTypeOf(typeof(IECPLInstructionProxyData)) &&
                   !coreObject.IsTRef &&
                   ((VELVOTROInfo)IecplTargetPublicFacade.GetTargetInfo(coreObject))?.PlcLibrary.LookupInLibrary(new LookupByLibObject(coreObject)) is VelvoTroLibInstruction;
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Nothing here guards against a null target info or a lookup that finds no
            // VelvoTroLibInstruction; either one makes this line throw.
            return new FailsafeLibraryInstruction((VelvoTroLibInstruction)((VELVOTROInfo)IecplTargetPublicFacade.GetTargetInfo(coreObject)).PlcLibrary.LookupInLibrary(new LookupByLibObject(coreObject)),
                                             coreObject,
                                             FailsafeObjectFactory);
        }
    }
}
