using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// A code or data block of the safety subtype read from a controller, seen as a fail-safe
    /// object; all behaviour comes from FailsafeObjectBase and the given factory.
    /// </summary>
    internal class FomOnlineBlock : FailsafeObjectBase
    {
        public FomOnlineBlock(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IIecplInfoPublicFacade iecplFacade)
            : base(coreObject, failsafeObjectFactory)
        {
            IecplFacade = iecplFacade;
        }

        /// <summary>
        /// The block information facade the builder hands on; null when the builder got none.
        /// </summary>
        private IIecplInfoPublicFacade IecplFacade { get; }
    }
}
