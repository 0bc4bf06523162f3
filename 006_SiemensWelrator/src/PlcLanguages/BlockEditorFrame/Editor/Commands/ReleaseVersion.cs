/*
 * Registers a command target for the global library release command on the instance object that
 * the base constructor resolved, so the dispatcher can route that command ID to it. If the core
 * object exposes no instance object, no target is added.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.UI.EditorSupport;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    public sealed class ReleaseVersion : ReleaseOrDiscardVersion
    {
        public const string CommandID = "Application.Library.Global.ReleaseVersion";

        public ReleaseVersion(ICoreObject coreObject, IWorkingContext workingContext) : base(coreObject, workingContext)
        {
            if (InstanceObject != null)
            {
                var globalReleaseDiscardCommandTargetProvider =
                    workingContext.DlcResolver.Get<IGlobalReleaseDiscardCommandTargetProvider>();
                Add(CommandID, globalReleaseDiscardCommandTargetProvider.GetGlobalReleaseInstanceCommandTarget(InstanceObject));
            }
        }
    }
}
