using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.Core;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BL.BlockInterface;
using Siemens.Welrator.Lang.Types.Internal;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Base class of the foreground simatic compiler. The foreground compiler
    /// calculates the code of all compile units when preparing to run on the controller hardware.
    /// </summary>
    public abstract class ForegroundSimaticPlusMultiNetworkBlockCompilerBase : ForegroundSimaticPlusBlockCompilerBase
    {
        #region Construction

        /// <summary>
        /// The constructor is protected because the class is abstract. It only adds multi-network
        /// compilation on top of the foreground base compiler and keeps no state of its own.
        /// </summary>
        protected ForegroundSimaticPlusMultiNetworkBlockCompilerBase()
        {
        }
        #endregion Construction
    }
}
