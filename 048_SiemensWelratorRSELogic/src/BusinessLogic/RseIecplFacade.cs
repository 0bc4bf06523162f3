/*
 * Wraps two facades from the IECPL utilities, one that resolves a browsable object's controller
 * target and one that returns a block's business logic object. Both are loaded once in the
 * constructor, and every method returns null when its facade could not be loaded.
 */
namespace Siemens.Welrator.RSE.Logic.BusinessLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.RSE.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

    public class RseIecplFacade : IRSEIecplFacade
    {
        private IIecplInfoPublicFacade m_IecplInfoPublicFacade;

        private IIecplTargetPublicFacade m_IecplTargetPublicFacade;

        public RseIecplFacade(IWorkingContext workingContext)
        {
            // Both fields load the same DLC name. Each "as" cast yields null if the loaded object
            // lacks that interface, and a null context or DlcManager leaves both fields null.
            this.m_IecplTargetPublicFacade = workingContext?.DlcManager?.Load("Siemens.Welrator.Lang.Utilities.IecplUtilities") as IIecplTargetPublicFacade;
            this.m_IecplInfoPublicFacade = workingContext?.DlcManager?.Load("Siemens.Welrator.Lang.Utilities.IecplUtilities") as IIecplInfoPublicFacade;
        }
        public ICoreObject GetControllerTarget(IBrowsable browsableObject)
        {
            return this.m_IecplTargetPublicFacade?.GetControllerTarget(browsableObject);
        }

        public IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block)
        {
            return this.m_IecplInfoPublicFacade?.GetBusinessLogicBlock(block);
        }
        /// <summary>
        /// The cast of TheObject is direct, so a value that is not an ICoreObject throws
        /// InvalidCastException. A business logic block that is not an IIECPLObject gives null.
        /// </summary>
        public IIECPLObject GetIecplBlObject(IRSECoreObject iecplCoreObject)
        {
            ICoreObject coreObject = (ICoreObject)iecplCoreObject.TheObject;
            return GetBusinessLogicBlock(coreObject) as IIECPLObject;
        }
    }
}
