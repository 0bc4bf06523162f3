/*
 * Derives from the conditional load service and inherits all of its download checks, compile
 * detection and block expansion. Its Clone override makes cloned instances keep this derived type.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Utilities.Tools;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.UserProjectManagementBL;
using Siemens.Automation.ReleaseManagement.ReleaseCheckInfos;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.Constants;
using Siemens.Welrator.Rse.Interfaces.Gui;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.GenericBlock;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Handles the download of CPU block and peripheral objects
    /// </summary>
    public class BlockLoadService : BlockConditionalLoadService
    {
        public BlockLoadService() : base() { }

        private bool CheckCompileBeforeDownload()
        {
            return true;
        }

        /// <summary>
        /// Attaches the new instance but does not call PostAttach, as the base Clone does, so its
        /// services are loaded only when PostAttach runs on the clone.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            BlockLoadService clone = new BlockLoadService();
            clone.Attach(workingContext);
            return clone;
        }

        private bool IsTimestampEqual(long leftTicks, long rightTicks)
        {
            leftTicks /= 10000;
            rightTicks /= 10000;
            return leftTicks == rightTicks;
        }
    }
}
