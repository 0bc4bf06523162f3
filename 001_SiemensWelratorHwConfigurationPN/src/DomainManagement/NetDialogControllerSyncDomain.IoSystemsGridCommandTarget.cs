/*
 * Handles the commands of the sync-domain dialog's IO-systems grid. Execute either forwards a
 * delete to the DeleteRequested handler or adds the selected item to a sync domain. The add step
 * uses one of two business-logic aspects: one adds a whole IO system, and the other adds a
 * controller's interface submodule when the item has no IO system. GetUndoBehavior, CreateMacro
 * and GetDescription answer the command framework's questions about the same two command IDs. Each
 * member checks for a null command first and returns a fallback value in that case.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.GlobalServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Instruction;
using Siemens.Welrator.HwConfiguration.Basics.Property;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.SyncSupport;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.BL_Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Dialog;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNState;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
    {
        internal partial class IoSystemsGridCommandTarget : ICommandTarget
        {
            /// <summary>
            /// Builds the answer from a Failed result and changes it to Ok only when the chosen
            /// action reports success.
            /// </summary>
            public CommandResult Execute(ICommand command)
            {
                // Starting from Failed means that a null command, a missing argument or a failed
                // aspect call all return Failed without any extra branch.
                CommandResult result = new CommandResult(CommandReturnCodes.Failed, null);
                if (command != null)
                {
                    // The case labels require m_DeleteCommand and m_AddIOSystem to be compile-time
                    // constants.
                    switch (command.CommandID)
                    {
                        case m_DeleteCommand:
                            // With no subscriber, nothing is deleted and Failed is returned. The
                            // handler receives null as its second argument.
                            if (DeleteRequested != null)
                            {
                                DeleteRequested(this, null);
                                result.ReturnCode = CommandReturnCodes.Ok;
                            }
                            return result;
                        case m_AddIOSystem:
                            {
                                // Arguments are read by string key and cast with as. A missing or
                                // wrongly typed argument becomes null and gives Failed.
                                IoSystemBrowsable ioSystemBrowsable = command.Arguments["IoSystemBrowsable"] as IoSystemBrowsable;
                                AcfSyncDomain syncDomain = command.Arguments["AcfSyncDomain"] as AcfSyncDomain;
                                if (ioSystemBrowsable != null && syncDomain != null)
                                {
                                    // An item without an IoSystem is handled by adding its
                                    // controller's interface submodule to the domain. In that case
                                    // ControllerSubmodule must be set, because it is used without
                                    // a check.
                                    if (ioSystemBrowsable.IoSystem == null)
                                    {
                                        AddnterfaceSubmoduleToSyncDomainBLAspect addnterfaceSubmoduleToSyncDomainBLAspect = new AddnterfaceSubmoduleToSyncDomainBLAspect(ioSystemBrowsable.ControllerSubmodule.CoreObject, new ConfigObjectGetter());
                                        if (addnterfaceSubmoduleToSyncDomainBLAspect.AddInterfaceSubmodule(syncDomain.ConfigObject.CoreObject))
                                        {
                                            result.ReturnCode = CommandReturnCodes.Ok;
                                        }
                                        // Returning here keeps the IO-system path below from also
                                        // running for the same item.
                                        return result;
                                    }
                                    // Both aspects take the item's core object and a new
                                    // ConfigObjectGetter, and receive the sync domain's core
                                    // object. Their boolean result alone decides between Ok and
                                    // Failed.
                                    AddIOSystemToSyncDomainBLAspect addIOSystemToSyncDomainBLAspect = new AddIOSystemToSyncDomainBLAspect(ioSystemBrowsable.IoSystem.CoreObject, new ConfigObjectGetter());
                                    if (addIOSystemToSyncDomainBLAspect.AddIoSystem(syncDomain.ConfigObject.CoreObject))
                                    {
                                        result.ReturnCode = CommandReturnCodes.Ok;
                                    }
                                }
                                return result;
                            }
                        default:
                            // An unknown command ID fails without touching any state.
                            return new CommandResult(CommandReturnCodes.Failed, null);
                    }
                }
                return result;
            }
            /// <summary>
            /// Undo is allowed only for the two commands that Execute handles. A null command or
            /// any other ID gets UndoNotAllowed.
            /// </summary>
            public TargetUndoBehavior GetUndoBehavior(ICommand command)
            {
                if (command == null)
                {
                    return TargetUndoBehavior.UndoNotAllowed;
                }
                TargetUndoBehavior result = TargetUndoBehavior.UndoNotAllowed;
                string commandID = command.CommandID;
                if (commandID == m_AddIOSystem || commandID == m_DeleteCommand)
                {
                    result = TargetUndoBehavior.UndoAllowed;
                }
                return result;
            }
            /// <summary>
            /// No macro text is produced for any command.
            /// </summary>
            public string CreateMacro(ICommand command)
            {
                return null;
            }
            /// <summary>
            /// Every path assigns all three out values, as C# requires. Unknown or null commands
            /// get the "default" key each time.
            /// </summary>
            public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                if (command == null)
                {
                    simpleDescription = (MultiLanguageString)"default";
                    detailedDescription = (MultiLanguageString)"default";
                    tooltipText = (MultiLanguageString)"default";
                    return;
                }
                // Slot 0 holds the heading resource and slot 1 holds the item's name. Both are
                // passed as format arguments to the "Undo_AddNew" resource from PNFunctions.
                object[] formatArguments = new object[2];
                string commandID = command.CommandID;
                if (commandID == m_DeleteCommand)
                {
                    simpleDescription = (MultiLanguageString)"ReturnSimpleDescription";
                    detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                    tooltipText = (MultiLanguageString)"ReturnTooltipText";
                    return;
                }
                // Anything other than delete or add ends here, so the code below runs only for the
                // add command.
                if (commandID != m_AddIOSystem)
                {
                    simpleDescription = (MultiLanguageString)"default";
                    detailedDescription = (MultiLanguageString)"default";
                    tooltipText = (MultiLanguageString)"default";
                    return;
                }
                formatArguments[0] = Utility.GetResourceString("Heading_Station_IoSystems");
                IoSystemBrowsable ioSystemBrowsable = command.Arguments["IoSystemBrowsable"] as IoSystemBrowsable;
                if (ioSystemBrowsable != null)
                {
                    // The controller submodule's name wins even when an IoSystem is also set. The
                    // IO system's name is used only when ControllerSubmodule is null.
                    if (ioSystemBrowsable.ControllerSubmodule != null)
                    {
                        formatArguments[1] = AttributeUtilities.GetName(ioSystemBrowsable.ControllerSubmodule);
                    }
                    else
                    {
                        formatArguments[1] = AttributeUtilities.GetName(ioSystemBrowsable.IoSystem);
                    }
                }
                // If the IoSystemBrowsable argument is missing, formatArguments[1] stays null, and the
                // description is still built with the heading only.
                simpleDescription = new MultiLanguageString("Undo_AddNew", typeof(PNFunctions), formatArguments);
                // Delete and add share these detailed-description and tooltip keys. Only the
                // simple description differs between them.
                detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
                tooltipText = (MultiLanguageString)"ReturnTooltipText";
            }
        }

        public enum EditorSource
        {
            SourceSyncRole,
            SourceRtClass
        }

        public enum GridViewItemMode
        {
            ControllerOnly,
            IoSystem,
            Dummy
        }
    }
}
