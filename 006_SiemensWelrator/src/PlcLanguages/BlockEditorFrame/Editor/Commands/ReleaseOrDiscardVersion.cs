/*
 * Shared base for the release and discard version commands. The constructor validates both
 * arguments, resolves the instance object service from the core object, and loads the command
 * processor and window manager through the working context. Derived constructors run after this
 * and check InstanceObject for null before registering a target.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    public abstract class ReleaseOrDiscardVersion : CommandDispatcher
    {
        protected ReleaseOrDiscardVersion(ICoreObject coreObject, IWorkingContext workingContext) : base(coreObject)
        {
            // The check runs after the base constructor call, so the dispatcher base has already
            // received the argument before a null is rejected.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            InstanceObject = ServiceProviderHelper.AccessService<IInstanceObject>(coreObject);
            CommandProcessor = workingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
            WindowManager = workingContext.DlcManager.LoadByDlcId<IWindowManager>(DlcIds.Platform.FrameApplication.WindowManager);
        }

        protected IWindowManager WindowManager { get; private set; }

        protected ICommandProcessor CommandProcessor { get; private set; }

        protected IInstanceObject InstanceObject { get; private set; }
    }
}
