using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Implements the command CmdUpdateChangedAndMergedIdents.
    /// This command handles VAT specific changes triggerd by the identManager notifications ChangedIdents and MergeIdents.
    /// </summary>
    internal class CmdUpdateChangedAndMergedIdents : TransactionCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmdUpdateChangedAndMergedIdents"/> class.
        /// </summary>
        /// <param name="service">The hosting IVatService instance.</param>
        internal CmdUpdateChangedAndMergedIdents(IVatService service)
            : base(service)
        {
        }

        /// <summary>
        /// Updates the var lines of the table for the merged or changed idents passed in the command arguments.
        /// </summary>
        /// <param name="command">the command to process</param>
        /// <returns>
        /// The result of the command execution.
        /// </returns>
        public override CommandResult ExecuteChanges(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // CheckCommand guarantees a non-empty object list, at least one of the two ident
            // arguments, and a provider.
            CheckCommand(command);

            // return command result
            var returnResult = new CommandResult(CommandReturnCodes.Successful);
            // The first command object must be a VarTableBase; any other type throws
            // InvalidCastException.
            VarTableBase varTable = (VarTableBase)command.CommandObjects[0];

            var varLineOnIdentChangeProvider = (IVarLineOnIdentChangeProvider)command.Arguments["VarLineOnIdentChangeProvider"];
            IEnumerable<MergedIdents> mergedIdentsEnumerable = (IEnumerable<MergedIdents>)command.Arguments["MergedIdents"];

            // When MergedIdents is present it wins, and ChangedIdents is ignored for this call.
            if (mergedIdentsEnumerable != null)
            {
                // The updated lines travel back in ReturnValue; the Successful code set next is what
                // callers will see.
                returnResult.ReturnValue = UpdateMergeIdents(varTable, varLineOnIdentChangeProvider, mergedIdentsEnumerable);
                returnResult.ReturnCode = CommandReturnCodes.Successful;
                return returnResult;
            }

            IEnumerable<int> changedIdents = (IEnumerable<int>)command.Arguments["ChangedIdents"];
            if (changedIdents != null)
            {
                // The cast needs IdentChangeTypes to be present whenever ChangedIdents is passed,
                // because a null unboxes to an exception.
                var identChangeTypes = (IdentChangeTypes)command.Arguments["IdentChangeTypes"];
                returnResult.ReturnValue = UpdateChangedIdents(varTable, varLineOnIdentChangeProvider, identChangeTypes, changedIdents);
                returnResult.ReturnCode = CommandReturnCodes.Successful;
                return returnResult;
            }

            // return successful command result
            return returnResult;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="simpleDescription">SimpleDescription value</param>
        /// <param name="detailedDescription">DetailedDescription value</param>
        /// <param name="tooltipText">TooltipText value</param>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);

            simpleDescription = new MultiLanguageString("DescriptionAdaptIdents", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            detailedDescription = new MultiLanguageString("DescriptionAdaptIdents", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            tooltipText = new MultiLanguageString("DescriptionAdaptIdents", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
        }

        /// <summary>
        /// Returns the command State.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <returns>command state</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // parameter validation and availability check
            CheckCommand(command);

            // Line updates are collected in the target's undo rather than as separate steps.
            var commandState = TargetUndoBehavior.IsCollectedInTargetAndDone;
            return commandState;
        }

        /// <summary>
        /// Determines whether this instance is responsible for the specified command.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <returns>
        /// <c>true</c> if this instance is responsible for the specified command; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("IECPL.VatService.UpdateChangedAndMergedIdents" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            return true;
        }

        /// <summary>
        /// Updates the UI state of the command.
        /// </summary>
        /// <param name="command">The command that may be executed.</param>
        /// <param name="updateUI">The sender of this call.</param>
        /// <returns>true</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            // parameter validation and availability check
            CheckCommand(command);
            // This command has no enable condition; the checks above only validate the command.
            return true;
        }

        /// <summary>
        /// Gets the object to flush.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The object to be flushed to the master object.
        /// </returns>
        public override IFlushable GetObjectToFlush(ICommand command)
        {
            CheckCommand(command);
            // Only a VarTable is flushed; any other VarTableBase yields null, meaning nothing to
            // flush.
            var varTable = command.CommandObjects[0] as VarTable;
            if (varTable == null)
            {
                return null;
            }
            return varTable;
        }

        /// <summary>
        /// Checks the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <exception cref="System.ArgumentNullException">command</exception>
        /// <exception cref="VatServiceInvalidOperationException">
        /// Commands with unsupported command ids, i.e. different to CmdUpdateChangedAndMergedIdents.
        /// </exception>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // do not handle commands other than CmdUpdateChangedAndMergedIdents
            if ("IECPL.VatService.UpdateChangedAndMergedIdents" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            // At least one of the two ident lists must be present, or ExecuteChanges would have
            // nothing to do.
            if (command.Arguments["MergedIdents"] == null && command.Arguments["ChangedIdents"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument 'MergedIdents' or 'ChangedIdents' is not supported.");
            }

            if (command.Arguments["VarLineOnIdentChangeProvider"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument 'VarLineOnIdentChangeProvider'");
            }
        }

        /// <summary>
        /// Updates the merge idents.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="varLineOnIdentChangeProvider">The var line on ident change provider.</param>
        /// <param name="mergedIdentsList">The merged idents list.</param>
        /// <returns>List of varlines relevant idents change</returns>
        private List<IVarLine> UpdateMergeIdents(VarTableBase table, IVarLineOnIdentChangeProvider varLineOnIdentChangeProvider, IEnumerable<MergedIdents> mergedIdentsList)
        {
            var changedVarLines = new List<IVarLine>();
            // One completion object collects every updated line so that FollowUp runs once at the
            // end, after all the merges.
            IOnIdentChangesCompleted lastUpdate = new OnIdentChangesCompleted();

            foreach (var mergedIdents in mergedIdentsList)
            {
                IIdent targetIdent = table.IdentAccess.Get(mergedIdents.TargetIdentRefId);
                if (targetIdent == null)
                {
                    // A merge whose target ident is not found aborts the whole command, including
                    // the merges already applied in this call.
                    throw new VatServiceInvalidOperationException("OnIdentsMergedWrite cannot be executed if the target ident cannot be accessed.");
                }

                // Cross-reference locations are grouped by the collection that owns the line,
                // because a line's UId can point into a nested collection.
                var varLines2Updates = new Dictionary<IVarLineCollection, List<int>>();

                foreach (CrossRefLocation location in targetIdent.Locations)
                {
                    // The location's LineNo holds the line UId, which is turned into a positional
                    // index inside its collection.
                    int lineUid = location.LineNo;
                    IVarLineCollection varLineCollection = table.GetVarLineCollectionByUId(table.VarLineCollection, lineUid);
                    // Locations whose line is not in this table are skipped.
                    if (varLineCollection != null)
                    {
                        int index = varLineCollection.GetVarLine(lineUid).LineNum;

                        if (!varLines2Updates.ContainsKey(varLineCollection))
                        {
                            varLines2Updates.Add(varLineCollection, new List<int>());
                        }

                        varLines2Updates[varLineCollection].Add(index);
                    }
                }

                foreach (var varLine2Update in varLines2Updates)
                {
                    foreach (var index in varLine2Update.Value)
                    {
                        // A line that is null, deleted or disposed is skipped rather than updated.
                        IVarLineInternal curLine = (IVarLineInternal)varLine2Update.Key[index];

                        if (curLine != null && !curLine.IsDeletedOrDisposed)
                        {
                            IUpdateOnIdentChange onIdentChange = varLineOnIdentChangeProvider.GetUpdateOnIdentChange(curLine, NotificationType.CommandOfOtherTarget);
                            // Prepare must run before the merge notification for each line.
                            onIdentChange.PrepareMerged(mergedIdents);
                            onIdentChange.OnIdentMerged(mergedIdents);
                            lastUpdate.AddUpdatedItem(onIdentChange);

                            changedVarLines.Add(curLine);
                        }
                    }
                }
            }

            // Runs once after every merge has been applied to every line.
            lastUpdate.FollowUp();

            return changedVarLines;
        }

        /// <summary>
        /// Update for ChangedIdents
        /// </summary>
        /// <param name="table">The table which is affected.</param>
        /// <param name="varLineOnIdentChangeProvider">The provider for OnIdentChange</param>
        /// <param name="identChangeTypes">IdentChange types from the Notification </param>
        /// <param name="changedIdents">Ids of the changed Ident</param>
        /// <returns>List of varlines relevant idents change</returns>
        private List<IVarLine> UpdateChangedIdents(VarTableBase table, IVarLineOnIdentChangeProvider varLineOnIdentChangeProvider, IdentChangeTypes identChangeTypes, IEnumerable<int> changedIdents)
        {
            var changedVarLines = new List<IVarLine>();
            IOnIdentChangesCompleted lastUpdate = new OnIdentChangesCompleted();

            // A null lookup means the ident was deleted; a non-null one means it changed.
            foreach (int changedIdentRefId in changedIdents)
            {
                IIdent changedIdent = table.IdentAccess.Get(changedIdentRefId);

                // if deleted
                if (changedIdent == null)
                {
                    //if some references were deleted, get the locations explicitly
                    if ((identChangeTypes & IdentChangeTypes.DeleteReferences) > 0)
                    {
                        for (int i = 0; i < table.VarLineCollection.Count; i++)
                        {
                            IVarLineInternal curLine = (IVarLineInternal)table.VarLineCollection[i];
                            if (curLine != null && !curLine.IsDeletedOrDisposed)
                            {
                                IUpdateOnIdentChange onIdentChange = varLineOnIdentChangeProvider.GetUpdateOnIdentChange(curLine, NotificationType.CommandOfOtherTarget);
                                onIdentChange.PrepareDeleted(changedIdentRefId);
                                onIdentChange.OnIdentDeleted(changedIdentRefId);
                                lastUpdate.AddUpdatedItem(onIdentChange);

                                changedVarLines.Add(curLine);
                            }
                        }
                    }
                }
                // if changed
                else
                {
                    var varLines2Updates = new Dictionary<IVarLineCollection, List<int>>();

                    foreach (CrossRefLocation location in changedIdent.Locations)
                    {
                        int lineUid = location.LineNo;
                        IVarLineCollection varLineCollection = table.GetVarLineCollectionByUId(table.VarLineCollection, lineUid);
                        if (varLineCollection != null)
                        {
                            int index = varLineCollection.GetVarLine(lineUid).LineNum;

                            if (!varLines2Updates.ContainsKey(varLineCollection))
                            {
                                varLines2Updates.Add(varLineCollection, new List<int>());
                            }

                            varLines2Updates[varLineCollection].Add(index);
                        }
                    }

                    foreach (var varLine2Update in varLines2Updates)
                    {
                        foreach (var index in varLine2Update.Value)
                        {
                            IVarLineInternal curLine = (IVarLineInternal)varLine2Update.Key[index];

                            if (curLine != null && !curLine.IsDeletedOrDisposed)
                            {
                                // The cached symbolic type info is cleared before notifying, so
                                // the line resolves the changed ident again.
                                curLine.UpdateSymbolicTypeInfo(null);

                                IUpdateOnIdentChange onIdentChange = varLineOnIdentChangeProvider.GetUpdateOnIdentChange(curLine, NotificationType.CommandOfOtherTarget);
                                onIdentChange.PrepareChanged(changedIdent);
                                onIdentChange.OnIdentChange(changedIdent);
                                lastUpdate.AddUpdatedItem(onIdentChange);

                                changedVarLines.Add(curLine);
                            }
                        }
                    }
                }
            }

            // Runs once after all changed and deleted idents have been processed.
            lastUpdate.FollowUp();

            return changedVarLines;
        }
    }
}
