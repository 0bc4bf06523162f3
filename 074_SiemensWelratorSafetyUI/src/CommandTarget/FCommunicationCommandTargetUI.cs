/*
 * Handles the S7FP.GenerateNewUuid, Copy, Cut, Delete and Paste commands for F-communication grid
 * rows. OnPostAttach builds two dictionaries that map each command ID to a precondition check and
 * to an action. Execute and UpdateCommandUI both run the check, and Execute then runs the action.
 * Most actions do not edit the model themselves; they build further S7FP commands and run them
 * through the command processor. Copy writes rows to the clipboard through a text grid formatter.
 * Paste chooses between creating new communications and writing into one selected cell, depending
 * on the selection and the clipboard contents.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Browsing.Wrappers;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Safety.Core.CommandTarget;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.AccessControl.UMAC;
using Siemens.Welrator.Safety.UI.BrowsableGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ITextGridFormatter = global::Siemens.Automation.UI.Controls.Grid.ITextGridFormatter;

namespace Siemens.Welrator.Safety.UI.CommandTarget
{
    internal class FCommunicationCommandTargetUI : CommandTargetBase, ICommandTarget
    {
        /// <summary>
        /// Invalid disables Paste; PartialPaste writes clipboard text into one selected cell;
        /// CompletePaste creates whole new communications.
        /// </summary>
        private enum PasteBehavior
        {
            Invalid,
            PartialPaste,
            CompletePaste
        }
        /// <summary>
        /// The bool argument is isExecute: Execute passes true and UpdateCommandUI passes false.
        /// Only the safety-version check uses it, to decide whether to log a feedback message.
        /// </summary>
        private Dictionary<string, Func<ICommand, bool, bool>> m_CommandCanBeExecutedMap;
        private Dictionary<string, Func<ICommand, bool, CommandResult>> m_CommandExecuteMap;

        private FCommunicationCommandTargetUI()
        {
        }

        /// <summary>
        /// Both maps stay null until this runs, so Execute or UpdateCommandUI called before attach
        /// would throw. Both maps hold exactly the five IDs accepted by IsResponsible. A new
        /// command needs an entry in all three places, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.Register<ICommandProcessor>(Dlcs.CommandProcessor);
            base.Register<IFeedbackService>(Dlcs.FeedbackService);
            base.Register<ISafetyUmacUI>(Dlcs.SafetyUmacUIServiceDlc);
            // GenerateNewUuid and Paste also require the safety-system feature on the CPU of the
            // first command object. Delete and Cut need at least one fully selected row, while
            // Copy accepts any selected row.
            m_CommandCanBeExecutedMap = new Dictionary<string, Func<ICommand, bool, bool>>
            {
                { "S7FP.GenerateNewUuid", (ICommand command, bool isExecute) => IsValidSafetySystemVersion(GetFCpu(command), isExecute) && AreAnyFCommunicationSelected(command) },
                { "Common.Copy", (ICommand command, bool isExecute) => AreAnyFCommunicationSelected(command) },
                { "Common.Delete", (ICommand command, bool isExecute) => AreAnyCompleteFCommunicationRowsSelected(command) },
                { "Common.Cut", (ICommand command, bool isExecute) => AreAnyCompleteFCommunicationRowsSelected(command) },
                { "Common.Paste", (ICommand command, bool isExecute) => IsValidSafetySystemVersion(GetFCpu(command), isExecute) && GetPasteBehavior(command) != PasteBehavior.Invalid }
            };
            m_CommandExecuteMap = new Dictionary<string, Func<ICommand, bool, CommandResult>>
            {
                { "S7FP.GenerateNewUuid", (ICommand command, bool isExecute) => GenerateNewGuids(command) },
                { "Common.Copy", (ICommand command, bool isExecute) => CreateCopyData(command) },
                { "Common.Delete", (ICommand command, bool isExecute) => DeleteFCommunications(command) },
                { "Common.Cut", (ICommand command, bool isExecute) =>
                    {
                        // The rows are copied before they are deleted, so the clipboard holds them
                        // before they vanish. CreateCopyData's result is discarded and the delete
                        // result is returned.
                        CreateCopyData(command);
                        return DeleteFCommunications(command);
                    }
                },
                { "Common.Paste", (ICommand command, bool isExecute) => Paste(command) }
            };
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // In UMAC read-only mode the check and the action are both skipped and the result is
            // False. Otherwise the check runs with isExecute true, so an unsupported CPU logs a
            // message.
            if (!Resolve<ISafetyUmacUI>().IsUmacReadOnlyActive && m_CommandCanBeExecutedMap[command.CommandID](command, true))
            {
                return m_CommandExecuteMap[command.CommandID](command, true);
            }
            return new CommandResult(CommandReturnCodes.False);
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Empty strings are the default; Copy and GenerateNewUuid keep them, and so does a
            // null ID.
            simpleDescription = (detailedDescription = (tooltipText = new MultiLanguageString(string.Empty)));
            string commandID;
            if ((commandID = command.CommandID) != null)
            {
                if (commandID == "Common.Delete" || commandID == "Common.Cut")
                {
                    // Delete and Cut share one message, a resource found through the
                    // FCommunicationCommandTarget type.
                    simpleDescription = (detailedDescription = (tooltipText = new MultiLanguageString("MsgDeleteCommunication", typeof(FCommunicationCommandTarget))));
                    return;
                }
                if (commandID == "Common.Paste")
                {
                    // The Paste text depends on the current clipboard and selection; Invalid
                    // leaves the empty defaults.
                    switch (GetPasteBehavior(command))
                    {
                        case PasteBehavior.CompletePaste:
                            simpleDescription = (detailedDescription = (tooltipText = new MultiLanguageString("MsgInsertCommunication", typeof(FCommunicationCommandTarget))));
                            break;
                        case PasteBehavior.PartialPaste:
                            simpleDescription = (detailedDescription = (tooltipText = new MultiLanguageString("MsgModifyCommunication", typeof(FCommunicationCommandTarget))));
                            break;
                    }
                    return;
                }
            }
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Undo is reported as supported for every handled command, Copy included.
            return TargetUndoBehavior.True;
        }

        public bool IsResponsible(ICommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException("command");
            }
            string commandID;
            if ((commandID = command.CommandID) != null && (commandID == "S7FP.GenerateNewUuid" || commandID == "Common.Paste" || commandID == "Common.Copy" || commandID == "Common.Cut" || commandID == "Common.Delete"))
            {
                return true;
            }
            return false;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command is null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi is null)
            {
                throw new ArgumentNullException("updateUi");
            }
            IFCpu fCpu = GetFCpu(command);
            // The command is enabled only when UMAC read-only is off, fast commissioning is off,
            // the CPU is not online and the check passes. The check runs with isExecute false, so
            // no feedback is logged. GetFCpu runs first, so the command needs at least one object.
            // On false, updateUi is left unchanged.
            if (!Resolve<ISafetyUmacUI>().IsUmacReadOnlyActive && !fCpu.FProgramSettings.FastCommissioningEnabled && !(fCpu.HasOnlineCpu && fCpu.OnlineCpu.IsOnline) && m_CommandCanBeExecutedMap[command.CommandID](command, false))
            {
                updateUi.Enabled = true;
                updateUi.Visible = true;
                return true;
            }
            return false;
        }

        private bool AreAnyFCommunicationSelected(ICommand command)
        {
            return GetSelectedRows(command).Any();
        }

        private bool AreAnyCompleteFCommunicationRowsSelected(ICommand command)
        {
            // A row counts only when IsCompleteRowSelected is set, so selecting a single cell is
            // not enough for Delete or Cut.
            return (from t in GetSelectedRows(command)
                    where t.IsCompleteRowSelected
                    select t).Any();
        }

        private bool IsOnlyEmptyRowSelected(ICommand command)
        {
            // True when every command object is an empty-row item. With no command objects both
            // counts are 0, so the result is also true. The browsables are enumerated twice.
            return (from t in GetBrowsables(command)
                    where t is FCommunicationEmptyRowBrowsable
                    select t).Count() == GetBrowsables(command).Count();
        }

        private IEnumerable<IFCommunicationBrowsable> GetSelectedRows(ICommand command)
        {
            // OfType drops empty-row items and anything else not implementing
            // IFCommunicationBrowsable, so empty rows are never counted as selected
            // communications.
            return GetBrowsables(command).OfType<IFCommunicationBrowsable>();
        }

        private IEnumerable<IBrowsable> GetBrowsables(ICommand command)
        {
            // Cast throws InvalidCastException if any command object is not a
            // BrowsableWrapperBase; each wrapper is unwrapped to its inner browsable.
            return from t in command.CommandObjects.Cast<BrowsableWrapperBase>()
                   select t.InnerBrowsable;
        }

        private CommandResult Paste(ICommand command)
        {
            // The behaviour is worked out again from the current clipboard. Invalid throws, which
            // Execute avoids because the Paste check requires a non-Invalid behaviour.
            PasteBehavior pasteBehavior = GetPasteBehavior(command);
            if (pasteBehavior == PasteBehavior.CompletePaste)
            {
                return PasteCompleteFCommunications(command);
            }
            if (pasteBehavior == PasteBehavior.PartialPaste)
            {
                return PastePartialFCommunications(command);
            }
            throw new InvalidOperationException(string.Format("Unknown paste behavior {0}", pasteBehavior));
        }

        private CommandResult PastePartialFCommunications(ICommand command)
        {
            // The destination clipboard utility is disposed by the using block. Without a text
            // grid formatter the result is False.
            using (IClipboardUtility clipboardUtility = ClipboardUtility.CreateDestinationSiteUtility(base.WorkingContext))
            {
                if (clipboardUtility.FormatterCache.GetReadOnlyFormatter(typeof(ITextGridFormatter)) is ITextGridFormatter textGridFormatter)
                {
                    // Writes into the first selected cell of the first selected row.
                    FCommunicationCommonUtility.PastePartialClipboardData(textGridFormatter, GetSelectedCell(command));
                    return new CommandResult(CommandReturnCodes.True);
                }
                return new CommandResult(CommandReturnCodes.False);
            }
        }

        private CommandResult PasteCompleteFCommunications(ICommand command)
        {
            using (IClipboardUtility clipboardUtility = ClipboardUtility.CreateDestinationSiteUtility(base.WorkingContext))
            {
                if (clipboardUtility.FormatterCache.GetReadOnlyFormatter(typeof(ITextGridFormatter)) is ITextGridFormatter textGridFormatter)
                {
                    IFCpu fCpu = GetFCpu(command);
                    // Wraps the parsed clipboard data, built for the selected CPU, in an
                    // S7FP.PasteMultipleCommunications command and returns that command's own
                    // result.
                    ICommand pasteCommand = Resolve<ICommandProcessor>().CreateCommand("S7FP.PasteMultipleCommunications");
                    NameObjectCollection arguments = new NameObjectCollection();
                    arguments.Add("PasteCommunications", FCommunicationCommonUtility.GetClipboardData(textGridFormatter, fCpu));
                    pasteCommand.Arguments = arguments;
                    return Resolve<ICommandProcessor>().Execute(pasteCommand).CommandResult;
                }
                return new CommandResult(CommandReturnCodes.False);
            }
        }

        private IFCpu GetFCpu(ICommand command)
        {
            // First throws on an empty selection. The CPU comes from the communication or from the
            // empty row, and any other item type throws InvalidCastException.
            IBrowsable browsable = GetBrowsables(command).OfType<IBrowsable>().First();
            if (browsable is IFCommunicationBrowsable fCommunicationBrowsable)
            {
                return fCommunicationBrowsable.FCommunication.FCpu;
            }
            return ((FCommunicationEmptyRowBrowsable)browsable).FCpu;
        }

        private PasteBehavior GetPasteBehavior(ICommand command)
        {
            using (IClipboardUtility clipboardUtility = ClipboardUtility.CreateDestinationSiteUtility(base.WorkingContext))
            {
                if (clipboardUtility.FormatterCache.GetReadOnlyFormatter(typeof(ITextGridFormatter)) is ITextGridFormatter textGridFormatter)
                {
                    // If only empty rows are selected, the clipboard must hold complete data for
                    // that CPU. Otherwise a partial paste needs a writable selected cell whose
                    // format matches the clipboard.
                    if (IsOnlyEmptyRowSelected(command))
                    {
                        return FCommunicationCommonUtility.IsCompleteClipboardData(textGridFormatter, GetFCpu(command)) ? PasteBehavior.CompletePaste : PasteBehavior.Invalid;
                    }
                    IFCommunicationCell selectedCell = GetSelectedCell(command);
                    return (!selectedCell.IsReadOnly && FCommunicationCommonUtility.IsPartialClipboardData(textGridFormatter, selectedCell)) ? PasteBehavior.PartialPaste : PasteBehavior.Invalid;
                }
                return PasteBehavior.Invalid;
            }
        }

        private IFCommunicationCell GetSelectedCell(ICommand command)
        {
            // Throws if the first row has no selected cell.
            return (from t in GetSelectedRows(command).First().Cells
                    where t.IsSelected
                    select t).First();
        }

        private CommandResult CreateCopyData(ICommand command)
        {
            // The writable formatter is cast directly, the rows are copied into a list, and the
            // data object is then placed on the clipboard. The result is always True.
            using (IClipboardUtility clipboardUtility = ClipboardUtility.CreateSourceSiteUtility(base.WorkingContext))
            {
                FCommunicationCommonUtility.CreateClipboardData((ITextGridFormatter)clipboardUtility.FormatterCache.GetWritableFormatter(typeof(ITextGridFormatter)), GetSelectedRows(command).ToList());
                clipboardUtility.ClipboardService.SetClipboardData(clipboardUtility.DataObject);
                return new CommandResult(CommandReturnCodes.True);
            }
        }

        private bool IsValidSafetySystemVersion(IFCpu fCpu, bool logFeedback)
        {
            // Checks feature Ssv21001. When logFeedback is true and the feature is missing, a
            // task-display message naming the CPU is logged.
            bool isSupported = fCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.Ssv21001);
            if (!isSupported && logFeedback)
            {
                Resolve<IFeedbackService>().DefaultContext.Log("FeedbackFailsafeUI", "SsvIsNotSupported", DisplayStrategy.Task, new MessageCellParameters(null, fCpu.Name));
            }
            return isSupported;
        }

        private CommandResult DeleteFCommunications(ICommand command)
        {
            // Runs one S7FP.DeleteCommunication command per selected communication. The inner
            // results are ignored and True is always returned.
            IEnumerable<IFCommunication> enumerable = from t in GetSelectedRows(command)
                                                      select t.FCommunication;
            foreach (IFCommunication item in enumerable)
            {
                ICommand command2 = Resolve<ICommandProcessor>().CreateCommand("S7FP.DeleteCommunication");
                command2.Arguments.Add("Communication", item);
                Resolve<ICommandProcessor>().Execute(command2);
            }
            return new CommandResult(CommandReturnCodes.True);
        }

        private CommandResult GenerateNewGuids(ICommand command)
        {
            // Each row gets its own Guid.NewGuid value through a separate ChangeGuid command, so
            // no two rows receive the same new GUID.
            foreach (IFCommunicationBrowsable selectedRow in GetSelectedRows(command))
            {
                ICommand command2 = Resolve<ICommandProcessor>().CreateCommand("S7FP.Communication.ChangeGuid");
                command2.Arguments.Add("Communication", selectedRow.FCommunication);
                command2.Arguments.Add("CommunicationGuid", Guid.NewGuid());
                Resolve<ICommandProcessor>().Execute(command2);
            }
            return new CommandResult(CommandReturnCodes.True);
        }
    }
}
