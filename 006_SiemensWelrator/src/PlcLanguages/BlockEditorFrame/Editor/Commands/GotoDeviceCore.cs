/*
 * Handles the GotoDevice command by taking a single tag object from the command objects, asking a
 * device provider for the device that owns that tag, and sending an "Application.EditObject"
 * command for that device. The nested Dlc class is a proxy: CreateImplementation supplies a
 * GotoDeviceCore built from its working context, and every ICommandTarget call is forwarded to
 * that implementation. UpdateCommandUI only sets the enabled state, from whether a device is
 * found. Execute stops with NotHandled at the first missing piece, in this order: tag, device,
 * command processor. The command processor is cached after its first non-null load.
 */
using System;
using System.Collections;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.PlcLanguages.HWCN;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    internal sealed class GotoDeviceCore : ICommandTarget
    {
        #region DLC.

        private sealed class Dlc : ProxyDlcBase<ICommandTarget>, ICommandTarget
        {
            #region ProxyDlcBase

            protected override ICommandTarget CreateImplementation()
            {
                // The device provider is built from the proxy's own working context, so the
                // implementation works against that context.
                return new GotoDeviceCore(new HwcnDeviceProvider(this.WorkingContext));
            }

            #endregion

            #region ICommandTarget

            public bool IsResponsible(ICommand command)
            {
                return this.Implementation.IsResponsible(command);
            }

            public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
            {
                return this.Implementation.UpdateCommandUI(command, updateUi);
            }

            public CommandResult Execute(ICommand command)
            {
                return this.Implementation.Execute(command);
            }

            public TargetUndoBehavior GetUndoBehavior(ICommand command)
            {
                return this.Implementation.GetUndoBehavior(command);
            }

            public string CreateMacro(ICommand command)
            {
                return this.Implementation.CreateMacro(command);
            }

            public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                this.Implementation.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }

            #endregion
        }

        #endregion

        #region Fields

        internal static string CommandId { get { return "IECPL.BlockEditorFrame.GotoDevice"; } }

        private readonly IHwcnDeviceProvider m_HwcnDeviceProvider;
        private ICommandProcessor m_CommandProcessor;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GotoDeviceCore"/> class.
        /// </summary>
        internal GotoDeviceCore(IHwcnDeviceProvider hwcnDeviceProvider)
        {
            if (hwcnDeviceProvider == null)
            {
                throw new ArgumentNullException("hwcnDeviceProvider");
            }

            m_HwcnDeviceProvider = hwcnDeviceProvider;
        }
        #endregion

        #region ICommandTarget

        public bool IsResponsible(ICommand command)
        {
            // A null command gives a null CommandID, which never equals CommandId, so the method
            // returns false instead of throwing.
            return command?.CommandID == CommandId;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null || updateUi == null)
            {
                return false;
            }

            ICoreObject tag = TryGetValidTagCoreObject(command.CommandObjects);
            // Enabled is true only when the provider returns a device for the tag; nothing is
            // executed here.
            updateUi.Enabled = m_HwcnDeviceProvider.TryGetDeviceFromTag(tag) != null;
            return true;
        }

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                return CommandResults.NotHandled();
            }

            ICoreObject tag = TryGetValidTagCoreObject(command.CommandObjects);
            if (tag == null)
            {
                return CommandResults.NotHandled();
            }

            ICoreObject device = m_HwcnDeviceProvider.TryGetDeviceFromTag(tag);
            if (device == null)
            {
                return CommandResults.NotHandled();
            }

            ICommandProcessor commandProcessor = GetCommandProcessor(command);
            if (commandProcessor == null)
            {
                return CommandResults.NotHandled();
            }

            // Only the working context is taken from the incoming command; its arguments and
            // context object are not carried over.
            ICommand commandForHwcn = CreateHwcnCommand(
                tag,
                command.WorkingContext,
                commandProcessor,
                device);

            commandProcessor.Execute(commandForHwcn);
            // Handled is returned once the command has been passed to the processor, whatever
            // result that command produces.
            return CommandResults.Handled();
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Ignored;
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            MultiLanguageString description = null;

            tooltipText = null;
            simpleDescription = detailedDescription = description;
        }

        #endregion

        #region Private methods

        private ICoreObject TryGetValidTagCoreObject(IList list)
        {
            // The list must hold exactly one entry and that entry must be an ICoreObject; for
            // example, a list with a tag and a second object gives null.
            if (list != null && list.Count == 1 && list[0] is ICoreObject)
            {
                ICoreObject tag = list[0] as ICoreObject;
                // The object must also be of the EAMTZTagData type; any other core object gives
                // null.
                if (tag.IsTypeOf(EAMTZTagData.FullName))
                {
                    return tag;
                }
            }

            return null;
        }

        private ICommandProcessor GetCommandProcessor(ICommand command)
        {
            // A null working context, a null DlcManager or a null Load result leaves the field
            // unset, so the next call tries again. Once set, the same processor is used for later
            // commands, even if they carry a different working context.
            return m_CommandProcessor ?? (m_CommandProcessor = (ICommandProcessor) command.WorkingContext?.DlcManager?.Load("Siemens.Automation.CommonServices.CommandProcessor"));
        }

        private static ICommand CreateHwcnCommand(ICoreObject tag, IWorkingContext workingContext, ICommandProcessor commandProcessor, ICoreObject device)
        {
            // The device is the command object. The tag, the preferred "Device" editor, the
            // "IoTagWindow" property tab and the tag's name are passed as arguments.
            ICommand hwcnCommand = commandProcessor.CreateCommand("Application.EditObject");
            hwcnCommand.Arguments.Add("Tag", tag);
            hwcnCommand.Arguments.Add("PreferredEditor", "Device");
            hwcnCommand.Arguments.Add("PropertyViewTabId", "IoTagWindow");
            hwcnCommand.Arguments.Add("PropertyViewSelectionInfo", tag.GetName());
            hwcnCommand.WorkingContext = workingContext;
            hwcnCommand.CommandObjects =
                new ArrayList {device};

            return hwcnCommand;
        }

        #endregion
    }
}
