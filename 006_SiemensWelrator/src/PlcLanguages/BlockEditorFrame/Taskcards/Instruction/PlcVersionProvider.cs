using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// Gives the version of a controller target's PLC as its instruction set sees it: the compatibility
    /// version of the target.
    /// </summary>
    internal sealed class PlcVersionProvider : VelvoTroVersionProvider
    {
        private readonly ICoreObject m_ControllerTarget;

        public PlcVersionProvider(ICoreObject controllerTarget)
        {
            m_ControllerTarget = controllerTarget;
        }

        public System.Version GetPlcVersion()
        {
            return InternalUtilities.GetCompatibilityVersion(m_ControllerTarget);
        }
    }
}
