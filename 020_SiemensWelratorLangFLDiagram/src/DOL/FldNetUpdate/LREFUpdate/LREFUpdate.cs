/*
 * Brings an FLD library-instruction box (an LREF part, meaning any IFLDNetUpdateInstructionPart)
 * up to date with the current state of its instruction. The IFLDPartUpdater entry points turn a
 * configuration container into the LREF configuration and pass it on. UpdateCall runs the
 * LREF-specific update and then the base class update on whatever part comes back. When any
 * check-only probe (instruction ident, template parameters, instance need, ENO attribute, EN/ENO
 * display) reports a need, UpdateLREFVersion builds a second part next to the old one and records
 * in an UpdateLREFVersionData how each old connection is to be deleted, opened, updated or kept.
 * It then rewires the new part, deletes the old part and gives the new part the old part's UId. On
 * error or abort it deletes the new part and returns null or the untouched old part, while
 * GetCallUpdateType runs the same probes only to report which kinds of update are needed.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    using BuilderHelper;
    using CallUpdateConfiguration.Interface;
    using CREFAndLREFUpdate;
    using DOLPrivate.FLDInterface;
    using NetElement;
    using NetElement.Pins;
    using NetWrapper.Interface;
    using PLInterface = PlcLanguages.PLInterface;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.BlockLogic.FLDiagram;
    using PlcLanguages.CallUpdate;
    using ParameterMatching;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using CrossReference.DOLExternal;
    using DOLInterface = BlockInterface.DOLExternal;
    using TypeSystem = Types.DOLExternal.TypeSystem;
    using IdentManager.DOLExternal.Ident;
    using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

    /// <summary>
    /// Updater for instruction parts in an FLD net; the CREF/LREF base class supplies the shared
    /// update steps such as GetActionForDeletedParameter, UpdateSymbolXRefs and the base
    /// UpdateCall.
    /// </summary>
    internal class LREFUpdate : CREFAndLREFUpdateBase, IFLDPartUpdater
    {
        /// <summary>
        /// Created on first use by the LREFLibSpecificCallUpdate property; it holds the
        /// library-specific rules that AddLibSpecificCallUpdateInfo and
        /// DoConnectionUpdateForLibSpecificCallUpdate share for the lifetime of this updater.
        /// </summary>
        private LREFLibSpecificCallUpdate m_LREFLibSpecificCallUpdate;

        public LREFUpdate(IFLDNetUpdateNet net) : base(net)
        {
        }

        /// <summary>
        /// Lazy accessor, so the library-specific helper is built for this net only when a part
        /// really needs one of its steps; every later call reuses the same instance.
        /// </summary>
        private LREFLibSpecificCallUpdate LREFLibSpecificCallUpdate
        {
            get
            {
                if (this.m_LREFLibSpecificCallUpdate == null)
                {
                    this.m_LREFLibSpecificCallUpdate = new LREFLibSpecificCallUpdate(this.Net);
                }
                return this.m_LREFLibSpecificCallUpdate;
            }
        }

        /// <summary>
        /// Replaces oldPolymorphicPart with a rebuilt part and returns it, with the old part's UId,
        /// on success; returns null when an Error flag was set; returns the old part when only
        /// Abort was set. Each step runs only while no error or abort flag is set, so the first
        /// failure skips every later step and goes straight to the rollback at the end.
        /// elementChanged can be true even when the old part comes back, because the old part's
        /// template parameters may already have been changed in place before a later step failed.
        /// </summary>
        private IFLDNetUpdateInstructionPart UpdateLREFVersion(IFLDNetUpdateInstructionPart oldPolymorphicPart, ICallUpdateConfiguration configuration, out bool elementChanged)
        {
            UpdateParameterReturnState updateParameterReturnState = new UpdateParameterReturnState();
            elementChanged = false;
            // Check plus UpdateTemplateValue means the helpers both test and write template
            // values; UpdateNet stays unset, which UpdateLREFAttributes requires, since it throws
            // when UpdateNet is set.
            TemplateParameterUpdateMode updateMode = new TemplateParameterUpdateMode
            {
                Check = true,
                UpdateTemplateValue = true
            };
            // The data object is a snapshot of the old part taken against this configuration;
            // everything below reads the old state from it and writes the new part's state into
            // it.
            UpdateLREFVersionData updateLREFVersionData = this.GetNewUpdateLREFVersionDataInstance(oldPolymorphicPart, configuration);
            if (updateLREFVersionData.OldInstruction == null)
            {
                throw new NetUpdateException("The PolymorphicPart does not have an IInstruction.");
            }
            // A mismatch between the number of template variables and template values on the old
            // part is resolved on the old part first. When that writes anything, the snapshot is
            // rebuilt, because the old values it captured are now out of date.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && updateLREFVersionData.OldTemplateVariablesCount != updateLREFVersionData.OldTemplateValuesCount)
            {
                UpdateParameterReturnState other = this.TryUpdateTemplateParameters(oldPolymorphicPart, updateMode, configuration);
                if (other.IsErrorOrAbortFlagSet())
                {
                    // |= merges the error and abort flags of the helper's result into the running
                    // state.
                    updateParameterReturnState |= other;
                }
                else if (other.UpdateRequired)
                {
                    elementChanged = true;
                    updateLREFVersionData = this.GetNewUpdateLREFVersionDataInstance(oldPolymorphicPart, configuration);
                }
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // Creates the new part at the old part's index and resolves its current
                // instruction ident. A missing or invalid ident leaves NewInstruction unassigned
                // there, and that becomes Abort: the update stops without an error and the old
                // part is kept.
                this.CreateAndAddNewPolymorphicPart(updateLREFVersionData);
                if (updateLREFVersionData.NewInstruction == null)
                {
                    updateParameterReturnState.Abort = true;
                }
                else if (updateLREFVersionData.NewPolymorphicPart == null || updateLREFVersionData.NewPolymorphicPartAttributes == null)
                {
                    updateParameterReturnState.Error = true;
                }
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // Template parameters are brought up to date on the new part as well, because it
                // starts from the old template values that CreateAndAddNewPolymorphicPart copied
                // over.
                UpdateParameterReturnState other2 = this.TryUpdateTemplateParameters(updateLREFVersionData.NewPolymorphicPart, updateMode, configuration);
                if (other2.IsErrorOrAbortFlagSet())
                {
                    updateParameterReturnState |= other2;
                }
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // Reads the new part's parameter list after template expansion; a null list here
                // means the expansion failed, which is treated as an error.
                CreateNewLibraryParameterInfos(updateLREFVersionData);
                if (updateLREFVersionData.NewLibraryParameterInfos == null)
                {
                    updateParameterReturnState.Error = true;
                }
            }
            // Type templates are resolved only when the new part's attributes carry any type names
            // at all.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && updateLREFVersionData.NewPolymorphicPartAttributes.GetTypeNamesList().Count > 0)
            {
                this.UpdateLREFWithNewTypeTemplates(updateLREFVersionData);
            }
            // Both the old and the new parameter lists are checked, each on its own, for names
            // that clash when case is ignored; each clash is logged against the new part.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && !this.CheckForCaseInsensitiveGenericInterfaceNames(updateLREFVersionData.NewPolymorphicPart, new PLInterface.ILibraryParameterInfo[][]
            {
                updateLREFVersionData.OldLibraryParameterInfos,
                updateLREFVersionData.NewLibraryParameterInfos
            }))
            {
                updateParameterReturnState.Error = true;
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && !this.AddLibSpecificCallUpdateInfo(updateLREFVersionData))
            {
                updateParameterReturnState.Error = true;
            }
            // This builds the old-to-new parameter map that CheckKnownParameterConnectionForUpdate
            // reads, so it has to run before CheckConnectionsForUpdate below.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && !this.AddOldLibraryParameterInfoToNewLibParameterInfoDictionary(updateLREFVersionData))
            {
                updateParameterReturnState.Error = true;
            }
            // Sorts every connection of the old part into the delete, open, update and keep lists
            // of the data object; any connection that cannot be carried over fails the whole
            // update.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && !this.CheckConnectionsForUpdate(updateLREFVersionData))
            {
                updateParameterReturnState.Error = true;
            }
            // Sets NewInstance and the new part's DataBlock to match whether the new instruction
            // needs an instance.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && !this.CheckInstance(updateLREFVersionData))
            {
                updateParameterReturnState.Error = true;
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // With UpdateTemplateValue set, this clears DisableENO on the new part when the
                // instruction does not allow ENO to be turned off; its return value is not needed
                // here.
                this.UpdateLREFAttributes(updateLREFVersionData.NewPolymorphicPart, updateMode);
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // Only the Error flag of the EN/ENO display check stops the update; an
                // UpdateRequired result from it does not.
                EnEnoDisplayedUpdateHelper enEnoDisplayedUpdateHelper = new EnEnoDisplayedUpdateHelper(this.Net, updateLREFVersionData.NewPolymorphicPart, updateLREFVersionData);
                UpdateParameterReturnState updateParameterReturnState2 = enEnoDisplayedUpdateHelper.CheckForEnEnoDisplayed();
                if (updateParameterReturnState2.Error)
                {
                    updateParameterReturnState.Error = true;
                }
            }
            // When the configuration forbids changing template values the user can see, any such
            // change makes the whole update fail rather than silently altering what is shown.
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet() && !configuration.ModifyTemplateValuesDisplayedToTheUser)
            {
                VisibleTemplateValueHasBeenChangedCheck visibleTemplateValueHasBeenChangedCheck = new VisibleTemplateValueHasBeenChangedCheck(updateLREFVersionData);
                if (visibleTemplateValueHasBeenChangedCheck.DidAnyVisibleTemplateValueChange())
                {
                    updateParameterReturnState.Error = true;
                }
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // All checks have passed; from here on the net's wires are changed to point at the
                // new part.
                this.DoUpdateCallForLREF(updateLREFVersionData);
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // This check does not set a flag: it throws NetUpdateException when a reference
                // hangs on the line-out pin.
                this.CheckThatTheLineOutParameterPinIsOnlyAssignedToACoil(updateLREFVersionData, updateLREFVersionData.NewPolymorphicPart);
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                this.UpdateOperandTypeOfConstants(updateLREFVersionData.NewPolymorphicPart);
            }
            if (!updateParameterReturnState.IsErrorOrAbortFlagSet())
            {
                // Commit: the old part goes away, the new part takes the old instance's UId as its
                // data block reference (0 when there was none), and ChangeUIdOfPart gives it the
                // old part's UId. The part returned by ChangeUIdOfPart is stored back into the
                // data object and used from then on.
                updateLREFVersionData.OldPolymorphicPart.PartBuilder.Delete();
                elementChanged = true;
                IFLDNetUpdateInstructionPart ifldnetUpdateInstructionPart = updateLREFVersionData.NewPolymorphicPart;
                ifldnetUpdateInstructionPart.SetUIdOfCodeBlockAndDataBlockReference(updateLREFVersionData.OldInstance == null ? 0 : updateLREFVersionData.OldInstance.UId, 0);
                ifldnetUpdateInstructionPart = (updateLREFVersionData.NewPolymorphicPart = (IFLDNetUpdateInstructionPart)ifldnetUpdateInstructionPart.PartBuilder.ChangeUIdOfPart(updateLREFVersionData.OldPolymorphicPart.UId));
                ifldnetUpdateInstructionPart.DoUpdateConnectionsForConsistencyReason();
                return ifldnetUpdateInstructionPart;
            }
            // Rollback: the new part and the instance chosen for it are dropped, so the net keeps
            // only the old part.
            if (updateLREFVersionData.NewPolymorphicPart != null)
            {
                updateLREFVersionData.NewPolymorphicPart.PartBuilder.Delete();
                updateLREFVersionData.NewPolymorphicPart = null;
                updateLREFVersionData.NewInstance = null;
            }
            // Error yields null; Abort alone returns the old part as it now stands.
            if (updateParameterReturnState.Error)
            {
                return null;
            }
            return oldPolymorphicPart;
        }

        /// <summary>
        /// For an instruction that needs an instance, copies the old instance reference without its
        /// ident, or creates a new reference appended to the net when there was no old one or the
        /// copy gave null. An instruction without an instance gets null. result stays true on every
        /// path through this method.
        /// </summary>
        private bool CheckInstance(UpdateLREFVersionData updateLREFVersionData)
        {
            bool result = true;
            bool needsInstance = updateLREFVersionData.NewInstruction.NeedsInstance();
            IFLDNetUpdateReference ifldnetUpdateReference = null;
            IFLDNetUpdateReference oldInstance = updateLREFVersionData.OldInstance;
            if (needsInstance)
            {
                if (oldInstance != null)
                {
                    ifldnetUpdateReference = oldInstance.CopyReferenceToNewReferenceWithIdent(null);
                }
                if (ifldnetUpdateReference == null)
                {
                    ifldnetUpdateReference = this.Net.NetBuilder.CreateReference(null, ElementAddMode.Append, -1);
                }
            }
            else
            {
                ifldnetUpdateReference = null;
            }
            updateLREFVersionData.NewInstance = ifldnetUpdateReference;
            updateLREFVersionData.NewPolymorphicPart.DataBlock = updateLREFVersionData.NewInstance;
            return result;
        }

        /// <summary>
        /// Each call builds a fresh snapshot, so calling it again after the old part's template
        /// values changed picks up the changed values.
        /// </summary>
        private UpdateLREFVersionData GetNewUpdateLREFVersionDataInstance(IFLDNetUpdateInstructionPart oldPolymorphicPart, ICallUpdateConfiguration configuration)
        {
            return new UpdateLREFVersionData(oldPolymorphicPart, configuration);
        }

        /// <summary>
        /// Moves the old part's wiring to the new part. The comment id moves over and the old
        /// part's is set to 0, so the comment stays attached to only one part. SequenceOrCall runs
        /// before NewGate is read, because the gate is taken from the new part only after that
        /// step. Old branches are deleted and opened before the new parameter connections are
        /// created and wired, and the pin list is saved last, once all connections are in place.
        /// </summary>
        private void DoUpdateCallForLREF(UpdateLREFVersionData updateLREFVersionData)
        {
            IFLDNetUpdateInstructionPart oldPolymorphicPart = updateLREFVersionData.OldPolymorphicPart;
            IFLDNetUpdateInstructionPart newPolymorphicPart = updateLREFVersionData.NewPolymorphicPart;
            newPolymorphicPart.CommentId = oldPolymorphicPart.CommentId;
            oldPolymorphicPart.CommentId = 0;
            newPolymorphicPart.SequenceOrCall();
            updateLREFVersionData.NewGate = newPolymorphicPart.LGate;
            this.DoConnectionDelete(updateLREFVersionData);
            this.DoConnectionOpen(updateLREFVersionData);
            IList<IFLDNetUpdatePartConnection> parameterConnections = this.CreateNewParameterConnections(updateLREFVersionData);
            this.DoConnectionUpdate(updateLREFVersionData, parameterConnections);
            // Prepending each item of the beginning list would reverse it, so the list is walked
            // in reverse: for kept [EN, X], X is prepended first and then EN, which leaves [EN, X,
            // ...] as before.
            this.DoNoneParameterConnectionMove(newPolymorphicPart, updateLREFVersionData.ConnectionNonParameterToKeepBeginning.Reverse<ParameterRelation>(), ElementAddMode.Prepend, -1);
            this.DoNoneParameterConnectionMove(newPolymorphicPart, updateLREFVersionData.ConnectionNonParameterToKeepEnd, ElementAddMode.Append, -1);
            updateLREFVersionData.NewPolymorphicPart.SavePinList();
        }

        /// <summary>
        /// Gives each kept non-parameter connection a counterpart on the new part with the same
        /// UId, pin and negation. On a wire, the old connection is swapped for the new one at the
        /// same index, so the wire's order, which marks which end is the source, is preserved. The
        /// relation can also ask for a place on the powerline at its recorded index, or for a new
        /// short wire and reference when the connection was unconnected.
        /// </summary>
        private void DoNoneParameterConnectionMove(IFLDNetUpdateInstructionPart newPolymorphicPart, IEnumerable<ParameterRelation> connectionsToKeep, ElementAddMode conAddMode, int conAddIndex)
        {
            foreach (ParameterRelation current in connectionsToKeep)
            {
                IFLDNetUpdatePartConnection oldConnection = current.OldConnection;
                IFLDNetUpdatePartConnection ifldnetUpdatePartConnection = newPolymorphicPart.PartBuilder.CreateConnectionForLREFNoneParameterConnection(oldConnection.UId, oldConnection.Pin);
                ifldnetUpdatePartConnection.Negated = oldConnection.Negated;
                IFLDNetUpdateWire wire = oldConnection.Wire;
                if (wire != null)
                {
                    int index = wire.AccessHelper.IndexOf(oldConnection);
                    wire.WireBuilder.Remove(oldConnection);
                    wire.WireBuilder.AddConnection(ifldnetUpdatePartConnection, ElementAddMode.Insert, index);
                }
                newPolymorphicPart.PartBuilder.AddConnection(ifldnetUpdatePartConnection, conAddMode, conAddIndex);
                if (current.AddToPowerline)
                {
                    this.Net.AccessHelper.GetPowerlineWire().WireBuilder.AddConnection(ifldnetUpdatePartConnection, ElementAddMode.Insert, current.PowerlineIndex);
                }
                if (current.AddShortWireAndReference)
                {
                    ifldnetUpdatePartConnection.CreateNewWireAndReferenceForUnconnectedParameterConnection();
                }
            }
        }

        /// <summary>
        /// Runs inside a registered syntax-check and parser scope that is disposed when the loop
        /// ends. Each info is wired by exactly one of three paths: library-specific rule, reuse of
        /// the old wire, or first-time wiring of a new parameter. Then its flagged post steps
        /// follow in a fixed order: remove contact, repair the wire's flow, remove coil, insert
        /// contact, insert coil.
        /// </summary>
        private void DoConnectionUpdate(UpdateLREFVersionData updateLREFVersionData, IList<IFLDNetUpdatePartConnection> newParameterConnections)
        {
            using (this.Net.SyntaxCheckAndParserContainer.Register())
            {
                IEnumerable<NewConnectionUpdateInfo> newConnectionUpdateInfos = this.GetNewConnectionUpdateInfos(updateLREFVersionData, newParameterConnections);
                foreach (NewConnectionUpdateInfo current in newConnectionUpdateInfos)
                {
                    if (current.LibSpecificCallUpdateInfo != null)
                    {
                        this.DoConnectionUpdateForLibSpecificCallUpdate(current);
                    }
                    else if (current.OldConnection != null && current.OldConnection.Wire != null)
                    {
                        this.DoConnectionUpdateForKeepedLibraryParameter(current);
                    }
                    else
                    {
                        this.DoConnectionUpdateForNewLibraryParameter(current);
                    }
                    if (current.RemoveSingleContact)
                    {
                        current.NewConnection.RemoveSingleContactFromParameter();
                    }
                    if (current.UpdateInformationFlowInWire)
                    {
                        this.CheckAndRepairInformationFlowAndAccessKindOfParameter(current.NewConnection);
                    }
                    if (current.RemoveSingleCoil)
                    {
                        current.NewConnection.RemoveSingleCoilFromParameter();
                    }
                    if (current.InsertSingleContact)
                    {
                        current.NewConnection.InsertSingleContactToParameter(current.PowerlineIndex);
                    }
                    if (current.InsertSingleCoil)
                    {
                        current.NewConnection.InsertSingleCoilToParameter();
                    }
                }
            }
        }

        /// <summary>
        /// The data object builds a map from the new parameter connections; only its values, one
        /// update info per connection, are needed here.
        /// </summary>
        private IEnumerable<NewConnectionUpdateInfo> GetNewConnectionUpdateInfos(UpdateLREFVersionData updateLREFVersionData, IList<IFLDNetUpdatePartConnection> newParameterConnections)
        {
            return updateLREFVersionData.GetNewConnectionUpdateInfos(newParameterConnections).Values;
        }

        /// <summary>
        /// Opening a branch is the configured reaction for a parameter whose wiring may not simply
        /// be deleted; it runs on the old connections before new ones are added.
        /// </summary>
        private void DoConnectionOpen(UpdateLREFVersionData updateLREFVersionData)
        {
            foreach (ParameterRelation current in updateLREFVersionData.ConnectionParameterToOpen)
            {
                current.OldConnection.OpenBranch();
            }
        }

        /// <summary>
        /// Deletes the branch hanging on each old parameter connection that was put in the delete
        /// list by the connection checks.
        /// </summary>
        private void DoConnectionDelete(UpdateLREFVersionData updateLREFVersionData)
        {
            foreach (ParameterRelation current in updateLREFVersionData.ConnectionParameterToDelete)
            {
                current.OldConnection.DeleteBranch();
            }
        }

        /// <summary>
        /// All library-specific wiring decisions stay inside LREFLibSpecificCallUpdate; this passes
        /// the new connection, its rule, its new parameter and whether it is the line-in or
        /// line-out parameter.
        /// </summary>
        private void DoConnectionUpdateForLibSpecificCallUpdate(NewConnectionUpdateInfo newConnectionUpdateInfo)
        {
            this.LREFLibSpecificCallUpdate.DoUpdateConnectionForLibSpecificCallUpdate(newConnectionUpdateInfo.NewConnection, newConnectionUpdateInfo.LibSpecificCallUpdateInfo, newConnectionUpdateInfo.NewLibraryParameterInfo, newConnectionUpdateInfo.IsLineInParameter, newConnectionUpdateInfo.IsLineOutParameter);
        }

        /// <summary>
        /// Puts the new connection where the old one sat on its wire. Negation carries over only
        /// for output parameters; every other section starts with the negation cleared. Inserting
        /// at the old index keeps the wire's source-first order.
        /// </summary>
        private void DoConnectionUpdateForKeepedLibraryParameter(NewConnectionUpdateInfo newConnectionUpdateInfo)
        {
            IFLDNetUpdatePartConnection newConnection = newConnectionUpdateInfo.NewConnection;
            if (newConnectionUpdateInfo.NewLibraryParameterInfo.Section == DOLInterface.Section.OutputParameter)
            {
                newConnection.Negated = newConnectionUpdateInfo.OldConnection.Negated;
            }
            else
            {
                newConnection.Negated = false;
            }
            IFLDNetUpdateWire wire = newConnectionUpdateInfo.OldConnection.Wire;
            int index = wire.AccessHelper.IndexOf(newConnectionUpdateInfo.OldConnection);
            wire.WireBuilder.Remove(newConnectionUpdateInfo.OldConnection);
            wire.WireBuilder.AddConnection(newConnection, ElementAddMode.Insert, index);
        }

        /// <summary>
        /// A line-in parameter is attached to the powerline at its recorded index when the net has
        /// one. Otherwise any parameter that is not line-out gets its own short wire and reference,
        /// and a line-out parameter is left unconnected. A line-in parameter in a net without a
        /// powerline therefore also gets a short wire and reference.
        /// </summary>
        private void DoConnectionUpdateForNewLibraryParameter(NewConnectionUpdateInfo newConnectionUpdateInfo)
        {
            if (newConnectionUpdateInfo.IsLineInParameter && this.Net.AccessHelper.GetPowerlineWire() != null)
            {
                this.Net.AccessHelper.GetPowerlineWire().WireBuilder.AddConnection(newConnectionUpdateInfo.NewConnection, ElementAddMode.Insert, newConnectionUpdateInfo.PowerlineIndex);
                return;
            }
            if (!newConnectionUpdateInfo.IsLineOutParameter)
            {
                newConnectionUpdateInfo.NewConnection.CreateNewWireAndReferenceForUnconnectedParameterConnection();
            }
        }

        /// <summary>
        /// Creates the new part's parameter connections and returns them in the order of
        /// NewLibraryParameterInfos. It uses the gate family's pins when every parameter name is
        /// among them, ignoring case; otherwise it creates one connection per parameter from the
        /// generic interface, passing the parameter's index.
        /// </summary>
        private IList<IFLDNetUpdatePartConnection> CreateNewParameterConnections(UpdateLREFVersionData updateLREFVersionData)
        {
            PLInterface.ILibraryParameterInfo[] newLibraryParameterInfos = updateLREFVersionData.NewLibraryParameterInfos;
            IList<IFLDNetUpdatePartConnection> parameterConnections = new List<IFLDNetUpdatePartConnection>(newLibraryParameterInfos.Length);
            IFLDNetUpdateInstructionPart newPolymorphicPart = updateLREFVersionData.NewPolymorphicPart;
            bool useFamilyPins = false;
            // Family pins are keyed by connection UId; EN and ENO are skipped below because no
            // parameter stands for them.
            IDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> pins = newPolymorphicPart.GateFacade.FamilyFacade.GetPins();
            IDictionary<IFLDPartConnectionInternalUId, IFLDPinInstance> dictionary = null;
            if (pins != null)
            {
                dictionary = new Dictionary<IFLDPartConnectionInternalUId, IFLDPinInstance>(pins.Count);
                IList<string> familyPinNames = new List<string>(pins.Count);
                PinNames[] knownNoneParameterPinNames = this.GetKnownNoneParameterPinNames();
                using (IEnumerator<IFLDPinInstance> enumerator = pins.Values.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        IFLDPinInstance familyPin = enumerator.Current;
                        if (!knownNoneParameterPinNames.Contains(familyPin.UId.Name))
                        {
                            IFLDPinInstance ifldpinInstance = familyPin;
                            // Pin and parameter are paired by name with case ignored; a paired pin
                            // is wrapped in an LREFPin that carries the parameter and a type taken
                            // from the new part's attributes.
                            PLInterface.ILibraryParameterInfo libraryParameterInfo = (from param in newLibraryParameterInfos
                                                                                      where string.Equals(familyPin.UId.ToString(), param.Name, StringComparison.InvariantCultureIgnoreCase)
                                                                                      select param).FirstOrDefault<PLInterface.ILibraryParameterInfo>();
                            if (libraryParameterInfo != null)
                            {
                                ifldpinInstance = new LREFPin(familyPin, libraryParameterInfo, updateLREFVersionData.NewInstruction).SetType(updateLREFVersionData.NewPolymorphicPartAttributes);
                            }
                            // A pin without a cardinality template stands for one connection; a
                            // pin with one is repeated as often as the integer template value
                            // says.
                            if (string.IsNullOrWhiteSpace(ifldpinInstance.TemplateReferenceCardinality))
                            {
                                dictionary.Add(ifldpinInstance.UId, ifldpinInstance);
                                familyPinNames.Add(ifldpinInstance.UId.ToString().ToLowerInvariant());
                            }
                            else
                            {
                                string templateReferenceCardinality = ifldpinInstance.TemplateReferenceCardinality;
                                string templateValue;
                                if (newPolymorphicPart.AccessHelper.TryGetTemplateValue(TemplateType.Integer, templateReferenceCardinality, out templateValue))
                                {
                                    // For cardinality 3, the loop adds three NumberedPinIDs with
                                    // the pin's name and the numbers 1, 2 and 3, all sharing the
                                    // same pin instance. A value of 0 adds none. When the template
                                    // value cannot be found, the pin adds no entry.
                                    int cardinality = int.Parse(templateValue);
                                    for (int i = 0; i < cardinality; i++)
                                    {
                                        PinID pinID = new NumberedPinID(ifldpinInstance.UId.Name, i + 1);
                                        dictionary.Add((IFLDPartConnectionInternalUId)pinID, ifldpinInstance);
                                        familyPinNames.Add(pinID.ToString().ToLowerInvariant());
                                    }
                                }
                            }
                        }
                    }
                }
                // Family pins are used only when they cover every parameter name. For parameters A
                // and B with family names {a, b, en_extra}, all are found; when B is missing from
                // the family, the generic interface is used for all of them.
                if (familyPinNames.Count > 0)
                {
                    useFamilyPins = true;
                    PLInterface.ILibraryParameterInfo[] parameterInfos = newLibraryParameterInfos;
                    for (int j = 0; j < parameterInfos.Length; j++)
                    {
                        if (!familyPinNames.Contains(parameterInfos[j].Name.ToLowerInvariant()))
                        {
                            useFamilyPins = false;
                            break;
                        }
                    }
                }
            }
            if (useFamilyPins)
            {
                IList<IFLDNetUpdatePartConnection> familyConnections = new List<IFLDNetUpdatePartConnection>(dictionary.Count);
                IDictionary<string, IFLDNetUpdatePartConnection> dictionary2 = new Dictionary<string, IFLDNetUpdatePartConnection>(newLibraryParameterInfos.Length);
                foreach (KeyValuePair<IFLDPartConnectionInternalUId, IFLDPinInstance> current in dictionary)
                {
                    // One connection is created for every family entry, so extra family pins that
                    // match no parameter still get a connection on the part.
                    IFLDNetUpdatePartConnection ifldnetUpdatePartConnection = newPolymorphicPart.PartBuilder.CreateConnectionForLREFParameterFromGateLib(current.Key, current.Value);
                    familyConnections.Add(ifldnetUpdatePartConnection);
                    dictionary2.Add(current.Key.ToString().ToLowerInvariant(), ifldnetUpdatePartConnection);
                }
                newPolymorphicPart.PartBuilder.AddConnections(familyConnections, ElementAddMode.Append, -1);
                PLInterface.ILibraryParameterInfo[] parameterInfos = newLibraryParameterInfos;
                for (int k = 0; k < parameterInfos.Length; k++)
                {
                    PLInterface.ILibraryParameterInfo libraryParameterInfo2 = parameterInfos[k];
                    // Every parameter name was found in familyPinNames, which hold the same
                    // lowercased ids used as keys here, so the lookup succeeds for each parameter.
                    IFLDNetUpdatePartConnection item = dictionary2[libraryParameterInfo2.Name.ToLowerInvariant()];
                    parameterConnections.Add(item);
                }
            }
            else
            {
                for (int i = 0; i < newLibraryParameterInfos.Length; i++)
                {
                    IFLDNetUpdatePartConnection ifldnetUpdatePartConnection2 = newPolymorphicPart.PartBuilder.CreateConnectionForLREFParameterFromGenericInterface(newLibraryParameterInfos[i], i, updateLREFVersionData.NewInstruction);
                    parameterConnections.Add(ifldnetUpdatePartConnection2);
                }
                newPolymorphicPart.PartBuilder.AddConnections(parameterConnections, ElementAddMode.Append, -1);
            }
            return parameterConnections;
        }

        /// <summary>
        /// Classifies each old connection and stops at the first one that cannot be carried over,
        /// returning false; the lists in the data object may then be only partly filled, and the
        /// caller abandons the update. A NumberedPinID is always treated as a parameter connection,
        /// even when its name matches EN or ENO.
        /// </summary>
        private bool CheckConnectionsForUpdate(UpdateLREFVersionData updateLREFVersionData)
        {
            bool result = true;
            PinNames[] knownNoneParameterPinNames = this.GetKnownNoneParameterPinNames();
            IEnumerable<IFLDNetUpdatePartConnection> connections = updateLREFVersionData.OldPolymorphicPart.AccessHelper.GetConnections();
            foreach (IFLDNetUpdatePartConnection current in connections)
            {
                IFLDPartConnectionInternalUId uId = current.UId;
                if (!(uId is NumberedPinID) && knownNoneParameterPinNames.Contains(uId.Name))
                {
                    if (!this.CheckNonParameterConnectionForUpdate(updateLREFVersionData, current))
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    // An old connection whose name matches no old parameter goes through the
                    // unknown-connection rules; a match goes through the known-connection rules.
                    PLInterface.ILibraryParameterInfo oldLibraryParameterInfoByName = updateLREFVersionData.GetOldLibraryParameterInfoByName(current.Name, true);
                    if (oldLibraryParameterInfoByName == null)
                    {
                        if (!this.CheckUnknownParameterConnectionForUpdate(updateLREFVersionData, current, oldLibraryParameterInfoByName))
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (!this.CheckKnownParameterConnectionForUpdate(updateLREFVersionData, current, oldLibraryParameterInfoByName))
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        private PinNames[] GetKnownNoneParameterPinNames()
        {
            // EN and ENO are the pins of a library box that no library parameter stands for.
            return new[] { PinNames.EN, PinNames.ENO };
        }

        /// <summary>
        /// The old part's last connection is kept at the end of the new part and every other
        /// non-parameter connection at the beginning. For old connections [EN, IN1, OUT1, ENO], EN
        /// goes to the beginning list and ENO to the end list. Always returns true.
        /// </summary>
        private bool CheckNonParameterConnectionForUpdate(UpdateLREFVersionData updateLREFVersionData, IFLDNetUpdatePartConnection oldConnection)
        {
            bool result = true;
            IFLDNetUpdateInstructionPart oldPolymorphicPart = updateLREFVersionData.OldPolymorphicPart;
            if (oldConnection == oldPolymorphicPart.AccessHelper.GetConnections().LastOrDefault<IFLDNetUpdatePartConnection>())
            {
                updateLREFVersionData.AddConnectionNonParameterToKeepEnd(oldConnection);
            }
            else
            {
                updateLREFVersionData.AddConnectionNonParameterToKeepBeginning(oldConnection, null, null, null);
            }
            return result;
        }

        /// <summary>
        /// A wired connection with no old parameter cannot be matched, so it fails the update. An
        /// unwired one is deleted when its pin belongs to the old gate family, and otherwise kept
        /// unchanged at the beginning of the new part. A null connection passes without being
        /// recorded.
        /// </summary>
        private bool CheckUnknownParameterConnectionForUpdate(UpdateLREFVersionData updateLREFVersionData, IFLDNetUpdatePartConnection oldConnection, PLInterface.ILibraryParameterInfo oldLibraryParameterInfo)
        {
            bool result = true;
            if (oldConnection != null)
            {
                if (oldConnection.Wire != null)
                {
                    result = false;
                }
                else
                {
                    var pins = updateLREFVersionData.OldPolymorphicPart.GateFacade.FamilyFacade.GetPins();
                    if (pins.Contains(oldConnection.Pin))
                    {
                        updateLREFVersionData.AddConnectionParameterToDelete(oldConnection, oldLibraryParameterInfo, null, true);
                    }
                    else
                    {
                        updateLREFVersionData.AddConnectionNonParameterToKeepBeginning(oldConnection, null, null, null);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Decides how a known old parameter connection carries over. actionChosen marks that a delete,
        /// open or library-specific action was already chosen, so that the plain update below is
        /// skipped.
        /// </summary>
        private bool CheckKnownParameterConnectionForUpdate(UpdateLREFVersionData updateLREFVersionData, IFLDNetUpdatePartConnection oldConnection, PLInterface.ILibraryParameterInfo oldLibraryParameterInfo)
        {
            bool result = true;
            if (oldConnection != null && oldLibraryParameterInfo != null)
            {
                PLInterface.ILibraryParameterInfo libraryParameterInfo;
                // A missing map entry and a mapping to null both mean the parameter has no
                // counterpart in the new instruction.
                if (!updateLREFVersionData.OldLibraryParameterInfoToNewLibraryParameterInfo.TryGetValue(oldLibraryParameterInfo, out libraryParameterInfo))
                {
                    libraryParameterInfo = null;
                }
                ConnectionState connectionState = oldConnection.GetConnectionState();
                bool actionChosen = false;
                bool? isOnlyShortWire = null;
                bool? needsFromContactOnly = null;
                // A section change (for example input to output) can keep the connection only when
                // it has just a short wire with a reference, or a short wire with a contact and
                // operand; both set isOnlyShortWire, and the contact case also needs the contact.
                // Any other wiring gets the configured delete or open action.
                if (libraryParameterInfo != null && libraryParameterInfo.Section != oldLibraryParameterInfo.Section)
                {
                    if (ConnectionStateHelper.IsConnectedToShortWireAndReference(connectionState))
                    {
                        isOnlyShortWire = new bool?(true);
                    }
                    else if (ConnectionStateHelper.IsConnectedToShortWireAndContactAndOperandOnly(connectionState))
                    {
                        isOnlyShortWire = new bool?(true);
                        needsFromContactOnly = new bool?(true);
                    }
                    else
                    {
                        result &= this.HandleDeleteParameterAction(updateLREFVersionData, oldConnection, oldLibraryParameterInfo, libraryParameterInfo);
                        actionChosen = true;
                    }
                }
                // A parameter with a library-specific rule always lands in the update list with
                // its rule, whatever happened to its old wiring. Every branch of the switch sets
                // actionChosen, so the plain update below never runs for it.
                if (libraryParameterInfo != null && updateLREFVersionData.NewLibraryParameterInfoToLibSpecificCallUpdateInfo.ContainsKey(libraryParameterInfo))
                {
                    AffectedParameterInfo affectedParameterInfo = updateLREFVersionData.NewLibraryParameterInfoToLibSpecificCallUpdateInfo[libraryParameterInfo];
                    switch (connectionState)
                    {
                        case ConnectionState.ConnectionExistsButNoWire:
                            actionChosen = true;
                            break;
                        case ConnectionState.OnlyOneNegatedCoil:
                        case ConnectionState.OnlyOneCoil:
                        case ConnectionState.OnlyOneContact:
                        case ConnectionState.OnlyOneNegatedContact:
                        {
                            // For a single coil or contact, the decision is made for the IN
                            // connection of the part at the far end of the wire. Either Delete or
                            // Open of that element deletes this parameter connection's branch, and
                            // any other answer fails the update.
                            IFLDNetUpdatePartConnection connection = ((IFLDNetUpdatePartConnection)oldConnection.GetEndOfWire()).Part.AccessHelper.GetConnection(PinNames.IN);
                            DeletedParameterAction actionForDeletedParameter = this.GetActionForDeletedParameter(connection, updateLREFVersionData);
                            if (actionForDeletedParameter == DeletedParameterAction.Delete || actionForDeletedParameter == DeletedParameterAction.Open)
                            {
                                updateLREFVersionData.AddConnectionParameterToDelete(oldConnection, oldLibraryParameterInfo, libraryParameterInfo, true);
                            }
                            else
                            {
                                result = false;
                            }
                            actionChosen = true;
                            break;
                        }
                        case ConnectionState.OnlyWireAndReferenceNoIdent:
                        case ConnectionState.OnlyWireAndReferenceWithIdent:
                        default:
                            result &= this.HandleDeleteParameterAction(updateLREFVersionData, oldConnection, oldLibraryParameterInfo, libraryParameterInfo);
                            actionChosen = true;
                            break;
                    }
                    updateLREFVersionData.AddConnectionParameterToUpdate(oldConnection, oldLibraryParameterInfo, libraryParameterInfo, false, null, null, null, affectedParameterInfo, null, null, null);
                }
                // Without a lib-specific rule or a section-change deletion, a dropped parameter
                // gets the configured delete or open action, and a surviving one is recorded for a
                // plain update together with the short-wire flags set above.
                if (!actionChosen)
                {
                    if (libraryParameterInfo == null)
                    {
                        result &= this.HandleDeleteParameterAction(updateLREFVersionData, oldConnection, oldLibraryParameterInfo, libraryParameterInfo);
                    }
                    else
                    {
                        updateLREFVersionData.AddConnectionParameterToUpdate(oldConnection, oldLibraryParameterInfo, libraryParameterInfo, true, isOnlyShortWire, needsFromContactOnly, null, null, null, null, null);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts the configured reaction for a dropped parameter into a list entry: Delete goes
        /// to the delete list and Open to the open list. Any other reaction returns false, which
        /// makes the whole update fail.
        /// </summary>
        private bool HandleDeleteParameterAction(UpdateLREFVersionData updateLREFVersionData, IFLDNetUpdatePartConnection oldConnection, PLInterface.ILibraryParameterInfo oldLibraryParameterInfo, PLInterface.ILibraryParameterInfo newLibraryParameterInfo)
        {
            bool result = true;
            switch (this.GetActionForDeletedParameter(oldConnection, updateLREFVersionData))
            {
                case DeletedParameterAction.Delete:
                    updateLREFVersionData.AddConnectionParameterToDelete(oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo, true);
                    break;
                case DeletedParameterAction.Open:
                    updateLREFVersionData.AddConnectionParameterToOpen(oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo);
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reads the Force, DeleteActualValues and AutoDelete settings from the configuration
        /// captured in the data object and passes them to the base class's decision.
        /// </summary>
        private DeletedParameterAction GetActionForDeletedParameter(IFLDNetUpdatePartConnection oldConnection, UpdateLREFVersionData updateLREFVersionData)
        {
            return this.GetActionForDeletedParameter(oldConnection, updateLREFVersionData.Configuration.Force, updateLREFVersionData.Configuration.DeleteActualValues, updateLREFVersionData.Configuration.AutoDelete);
        }

        /// <summary>
        /// Matches old parameters to new ones through ParameterMatchingHelper and makes the target
        /// indices unique before building the map. The i-th relation belongs to the i-th old
        /// parameter. A negative NewParaIndex maps that old parameter to null: for old [A, B] with
        /// relations [0, -1], A maps to the first new parameter and B to null. Always returns true.
        /// </summary>
        private bool AddOldLibraryParameterInfoToNewLibParameterInfoDictionary(UpdateLREFVersionData updateLREFVersionData)
        {
            bool result = true;
            PLInterface.ILibraryParameterInfo[] oldLibraryParameterInfos = updateLREFVersionData.OldLibraryParameterInfos;
            PLInterface.ILibraryParameterInfo[] newLibraryParameterInfos = updateLREFVersionData.NewLibraryParameterInfos;
            IList<NewParaNumRelation> listOfNewParaNums = ParameterMatchingHelper.GetListOfNewParaNums(oldLibraryParameterInfos, newLibraryParameterInfos);
            ParameterMatchingHelper.EnsureUniqueNewParaNums(listOfNewParaNums);
            IDictionary<PLInterface.ILibraryParameterInfo, PLInterface.ILibraryParameterInfo> dictionary = new Dictionary<PLInterface.ILibraryParameterInfo, PLInterface.ILibraryParameterInfo>();
            for (int i = 0; i < oldLibraryParameterInfos.Length; i++)
            {
                NewParaNumRelation newParaNumRelation = listOfNewParaNums[i];
                dictionary.Add(oldLibraryParameterInfos[i], (newParaNumRelation.NewParaIndex < 0) ? null : newLibraryParameterInfos[newParaNumRelation.NewParaIndex]);
            }
            updateLREFVersionData.OldLibraryParameterInfoToNewLibraryParameterInfo = dictionary;
            return result;
        }

        /// <summary>
        /// Reports false when the library-specific helper could not prepare its rules for this
        /// update; the caller turns that into an error.
        /// </summary>
        private bool AddLibSpecificCallUpdateInfo(UpdateLREFVersionData updateLREFVersionData)
        {
            bool result = true;
            if (!this.LREFLibSpecificCallUpdate.AddLibSpecificCallUpdateInfo(updateLREFVersionData))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A null expansion is replaced by an empty list only when the instruction has no template
        /// parameters, so a plain instruction without parameters does not count as a failure. With
        /// template parameters the null remains, and the caller reports an error.
        /// </summary>
        private static void CreateNewLibraryParameterInfos(UpdateLREFVersionData updateLREFVersionData)
        {
            PLInterface.ILibraryParameterInfo[] newLibraryParameterInfos = updateLREFVersionData.NewPolymorphicPart.GetLibraryParameterInfosAfterExpand();
            IInstruction newInstruction = updateLREFVersionData.NewInstruction;
            if (newLibraryParameterInfos == null && (newInstruction.TemplateParameterInfo == null || newInstruction.TemplateParameterInfo.Length == 0))
            {
                newLibraryParameterInfos = new PLInterface.ILibraryParameterInfo[0];
            }
            updateLREFVersionData.NewLibraryParameterInfos = newLibraryParameterInfos;
        }

        /// <summary>
        /// Builds the new part at the old part's position in the net's part list with the old gate,
        /// and copies the compiler type, the EN/ENO flags and DisableENO. It then looks up the
        /// instruction ident currently valid at the new part's cross-reference location. The old
        /// part's template values are copied to the new part's usage of that ident.
        /// </summary>
        private void CreateAndAddNewPolymorphicPart(UpdateLREFVersionData updateLREFVersionData)
        {
            updateLREFVersionData.NewGate = updateLREFVersionData.OldGate;
            updateLREFVersionData.NewPolymorphicPart = this.Net.NetBuilder.CreatePartForInstructionPart(null, updateLREFVersionData.OldPolymorphicPart.PartIndexInNetPartsList, updateLREFVersionData.NewGate);
            updateLREFVersionData.NewPolymorphicPartAttributes = updateLREFVersionData.NewPolymorphicPart.LREFAttributes;
            updateLREFVersionData.NewPolymorphicPartAttributes.CompilerType = updateLREFVersionData.OldTypeOfCompiler;
            updateLREFVersionData.NewPolymorphicPartEnFlag = updateLREFVersionData.OldPolymorphicPartEnFlag;
            updateLREFVersionData.NewPolymorphicPartEnoFlag = updateLREFVersionData.OldPolymorphicPartEnoFlag;
            updateLREFVersionData.NewPolymorphicPart.DisableENO = updateLREFVersionData.OldPolymorphicPart.DisableENO;
            if (updateLREFVersionData.OldInstruction != null)
            {
                CrossRefLocation crossRefLocation = this.CreateNewIIdentXRefLocation(updateLREFVersionData);
                IInstruction currentInstructionIdent = this.Net.IdentManager.GetCurrentInstructionIdent(crossRefLocation, updateLREFVersionData.OldInstruction);
                if (currentInstructionIdent != null)
                {
                    // The Valid bit is not set, so the location just registered for the new part
                    // is removed again, and the method returns without assigning an instruction to
                    // the new part.
                    if ((currentInstructionIdent.IdentState & IdentState.Valid) == IdentState.None)
                    {
                        currentInstructionIdent.DeleteLocation(crossRefLocation.NetId, crossRefLocation.UId);
                        return;
                    }
                    updateLREFVersionData.NewPolymorphicPart.Instruction = (updateLREFVersionData.NewInstruction = currentInstructionIdent);
                    // Template values are read from the old instruction's usage at the old part's
                    // UId; a missing usage gives null, and that null is handed on to the new usage
                    // as it is.
                    IList<TemplateValue> templateValues = updateLREFVersionData.OldInstruction.GetInstructionUsageForLocation(this.Net.AccessHelper.CompileUnitRefID, updateLREFVersionData.OldPolymorphicPart.UId)?.TemplateValueHandler.GetTemplateValues();
                    // ToList gives the new usage its own list instance instead of the one held by
                    // the old usage.
                    templateValues = ((templateValues != null) ? templateValues.ToList<TemplateValue>() : null);
                    updateLREFVersionData.NewInstruction.GetInstructionUsageForLocation(this.Net.AccessHelper.CompileUnitRefID, updateLREFVersionData.NewPolymorphicPart.UId).TemplateValueHandler.SetTemplateValues(templateValues);
                }
            }
        }

        private CrossRefLocation CreateNewIIdentXRefLocation(UpdateLREFVersionData updateLREFVersionData)
        {
            if (updateLREFVersionData == null || updateLREFVersionData.OldPolymorphicPart == null || updateLREFVersionData.NewPolymorphicPart == null || updateLREFVersionData.OldInstruction == null)
            {
                throw new ArgumentException("data not found", "updateLREFVersionData");
            }
            CrossRefLocation crossRefLocation;
            CrossRefLocation result;
            if (IdentInfo.TryGetXRefLocationFromIdent(updateLREFVersionData.OldInstruction, this.Net.AccessHelper.CompileUnitRefID, updateLREFVersionData.OldPolymorphicPart.UId, out crossRefLocation))
            {
                result = new CrossRefLocation(crossRefLocation.AccessKind, crossRefLocation.LineNo, crossRefLocation.Name, crossRefLocation.NetId, crossRefLocation.OperationId, updateLREFVersionData.NewPolymorphicPart.UId, crossRefLocation.Hidden);
            }
            else
            {
                result = new CrossRefLocation(CrossRefAccessKind.Modify, 0, null, this.Net.AccessHelper.CompileUnitRefID, 0, updateLREFVersionData.NewPolymorphicPart.UId, false);
            }
            return result;
        }

        /// <summary>
        /// The order of connections on a wire marks the flow: the driving connection sits at index
        /// 0. Input and LeftToRight pins are moved to the last index, output pins to index 0. On a
        /// two-connection wire, the reference at the other end has its cross-reference access kind
        /// aligned: Read for an input, Use for LeftToRight, Write for an output. It is rewritten
        /// only when the kind differs.
        /// </summary>
        private void CheckAndRepairInformationFlowAndAccessKindOfParameter(IFLDNetUpdatePartConnection newCon)
        {
            if (newCon != null && newCon.Wire != null)
            {
                if (newCon.Part == null)
                {
                    throw new NetUpdateException("This connection does not know it's part.");
                }
                IFLDNetUpdateWire wire = newCon.Wire;
                int connectionIndex = wire.AccessHelper.IndexOf(newCon);
                PinDirection direction = newCon.Direction;
                switch (direction)
                {
                    case PinDirection.LeftToRight:
                    case PinDirection.Input:
                    {
                        // An input pin at index 0 would appear to drive the wire, so it is moved
                        // to the end; on a wire of [pin, ref] this gives [ref, pin], and the
                        // reference at index 0 is then checked.
                        if (connectionIndex == 0 && wire.AccessHelper.ConnectionCount > 1)
                        {
                            wire.WireBuilder.MoveElementToIndex(wire.AccessHelper.ConnectionCount - 1, newCon);
                        }
                        if (wire.AccessHelper.ConnectionCount == 2 && wire.AccessHelper.GetConnection(0) is IFLDNetUpdateReference && ((IFLDNetUpdateReference)wire.AccessHelper.GetConnection(0)).Ident != null)
                        {
                            CrossRefAccessKind accessKind = (newCon.Direction == PinDirection.Input) ? CrossRefAccessKind.Read : CrossRefAccessKind.Use;
                            IIdent ident = ((IFLDNetUpdateReference)wire.AccessHelper.GetConnection(0)).Ident;
                            CrossRefLocation? xrefLocationFromIdent = IdentInfo.GetXRefLocationFromIdent(ident, this.Net.AccessHelper.CompileUnitRefID, ((IFLDNetUpdateReference)wire.AccessHelper.GetConnection(0)).UId);
                            if (xrefLocationFromIdent != null && xrefLocationFromIdent.Value.AccessKind != accessKind)
                            {
                                xrefLocationFromIdent = new CrossRefLocation?(new CrossRefLocation(accessKind, xrefLocationFromIdent.Value.LineNo, xrefLocationFromIdent.Value.Name, xrefLocationFromIdent.Value.NetId, xrefLocationFromIdent.Value.OperationId, xrefLocationFromIdent.Value.UId, xrefLocationFromIdent.Value.Hidden));
                                ident.UpdateLocation(xrefLocationFromIdent.Value);
                            }
                        }
                        break;
                    }
                    case PinDirection.Output:
                    {
                        // For an output pin on [ref, pin] at index 1, the move gives [pin, ref],
                        // so the reference at index 1 then gets Write access. An index of -1,
                        // meaning the pin was not found on the wire, leaves the order unchanged.
                        if (connectionIndex >= 0 && connectionIndex != 0)
                        {
                            wire.WireBuilder.MoveElementToIndex(0, newCon);
                        }
                        if (wire.AccessHelper.ConnectionCount == 2 && wire.AccessHelper.GetConnection(1) is IFLDNetUpdateReference && ((IFLDNetUpdateReference)wire.AccessHelper.GetConnection(1)).Ident != null)
                        {
                            CrossRefAccessKind accessKind2 = CrossRefAccessKind.Write;
                            IIdent ident2 = ((IFLDNetUpdateReference)wire.AccessHelper.GetConnection(1)).Ident;
                            CrossRefLocation? xrefLocationFromIdent2 = IdentInfo.GetXRefLocationFromIdent(ident2, this.Net.AccessHelper.CompileUnitRefID, ((IFLDNetUpdateReference)wire.AccessHelper.GetConnection(1)).UId);
                            if (xrefLocationFromIdent2 != null && xrefLocationFromIdent2.Value.AccessKind != accessKind2)
                            {
                                xrefLocationFromIdent2 = new CrossRefLocation?(new CrossRefLocation(accessKind2, xrefLocationFromIdent2.Value.LineNo, xrefLocationFromIdent2.Value.Name, xrefLocationFromIdent2.Value.NetId, xrefLocationFromIdent2.Value.OperationId, xrefLocationFromIdent2.Value.UId, xrefLocationFromIdent2.Value.Hidden));
                                ident2.UpdateLocation(xrefLocationFromIdent2.Value);
                                return;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works on either the old or the new part and throws for any other part; a null part is
        /// skipped. Missing EN and ENO values count as false when looking up the line-in and
        /// line-out parameters. Any reference on the wire of the line-out pin makes this throw
        /// NetUpdateException, which stops the whole update instead of setting a flag.
        /// </summary>
        private void CheckThatTheLineOutParameterPinIsOnlyAssignedToACoil(UpdateLREFVersionData updateLREFVersionData, IFLDNetUpdateInstructionPart polymorphicPart)
        {
            if (updateLREFVersionData == null)
            {
                throw new ArgumentNullException("updateLREFVersionData");
            }
            if (polymorphicPart != null)
            {
                PLInterface.ILibraryParameterInfo libraryParameterInfo = null;
                PLInterface.ILibraryParameterInfo libraryParameterInfo2 = null;
                if (updateLREFVersionData.OldPolymorphicPart == polymorphicPart)
                {
                    updateLREFVersionData.GetOldLineInAndLineOutLibraryParameterInfo(polymorphicPart.EN ?? false, polymorphicPart.ENO ?? false, out libraryParameterInfo2, out libraryParameterInfo);
                }
                else if (updateLREFVersionData.NewPolymorphicPart == polymorphicPart)
                {
                    updateLREFVersionData.GetNewLineInAndLineOutLibraryParameterInfo(polymorphicPart.EN ?? false, polymorphicPart.ENO ?? false, out libraryParameterInfo2, out libraryParameterInfo);
                }
                else
                {
                    throw new NetUpdateException("it has to be the old or the new polymorphic part, but it's not");
                }
                if (libraryParameterInfo != null)
                {
                    // The line-out connection is found by the name of its pin's library parameter,
                    // ignoring case; connections whose pin has no library parameter are skipped.
                    IFLDNetUpdatePartConnection ifldnetUpdatePartConnection = polymorphicPart.AccessHelper.GetConnections().Where((IFLDNetUpdatePartConnection con) => con.Pin?.LibParameter != null).Where((IFLDNetUpdatePartConnection con) => string.Equals(con.Pin.LibParameter.Name, libraryParameterInfo.Name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault<IFLDNetUpdatePartConnection>();
                    IFLDNetUpdateReference ifldnetUpdateReference = (ifldnetUpdatePartConnection?.Wire?.AccessHelper?.GetReferences())?.FirstOrDefault<IFLDNetUpdateReference>();
                    if (ifldnetUpdateReference != null)
                    {
                        string message = "There is a reference connected to the line out pin of this part. But that can't be, because this part is a LREF without EN/ENO pin." + string.Format(" LREF: {0}", polymorphicPart.UId) + ", Connection: " + ifldnetUpdatePartConnection.Pin.UId.ToString() + string.Format(", Wire: {0}", ifldnetUpdatePartConnection.Wire.UId) + string.Format(", Reference: {0}", ifldnetUpdateReference.UId);
                        throw new NetUpdateException(message);
                    }
                }
            }
        }

        /// <summary>
        /// Gives type templates that are new in this instruction version a type taken from the old
        /// wiring. For each such template, the new parameters that use it are matched by name to
        /// old parameters. Each old type (or the old template type it referred to) is kept when the
        /// instruction allows it. When all kept types share one TypeClass and the part's current
        /// type for the template is Unknown, Void or of another class, the first kept type replaces
        /// it. Returns true when any template type was replaced.
        /// </summary>
        private bool UpdateLREFWithNewTypeTemplates(UpdateLREFVersionData updateLREFVersionData)
        {
            IInstruction oldInstruction = updateLREFVersionData.OldInstruction;
            IInstruction newInstruction = updateLREFVersionData.NewInstruction;
            IFLDPartAttributes newPolymorphicPartAttributes = updateLREFVersionData.NewPolymorphicPartAttributes;
            IDictionary<string, TypeSystem.ISplSwType> oldParamNameType = updateLREFVersionData.OldParamNameType;
            string compilerType = newPolymorphicPartAttributes.CompilerType;
            bool result = false;
            IList<TemplateParameter> newTemplateParameters = new List<TemplateParameter>();
            TemplateParameter[] templateParameterInfo = newInstruction.TemplateParameterInfo;
            foreach (TemplateParameter templateParameter in templateParameterInfo)
            {
                if (templateParameter.Type == TemplateType.Type)
                {
                    // Only Type templates absent from the old part's resolved template types count
                    // as new; templates the old part already resolved are left to the template
                    // parameter update.
                    if (oldParamNameType == null || !oldParamNameType.ContainsKey(templateParameter.Name))
                    {
                        newTemplateParameters.Add(templateParameter);
                    }
                }
            }
            if (newTemplateParameters.Count > 0)
            {
                // Old parameters are indexed by their exact name, so only new parameters whose
                // name is unchanged can pass their old type on.
                IDictionary<string, PLInterface.ILibraryParameterInfo> dictionary = new Dictionary<string, PLInterface.ILibraryParameterInfo>(oldInstruction.LibraryParameterInfo.Length);
                PLInterface.ILibraryParameterInfo[] libraryParameterInfo = oldInstruction.LibraryParameterInfo;
                foreach (PLInterface.ILibraryParameterInfo libraryParameterInfo2 in libraryParameterInfo)
                {
                    dictionary.Add(libraryParameterInfo2.Name, libraryParameterInfo2);
                }
                foreach (TemplateParameter templateParameter2 in newTemplateParameters)
                {
                    if (templateParameter2.Type == TemplateType.Type)
                    {
                        IList<PLInterface.ILibraryParameterInfo> templateTypedParameters = new List<PLInterface.ILibraryParameterInfo>();
                        PLInterface.ILibraryParameterInfo[] libraryParameterInfo3 = newInstruction.LibraryParameterInfo;
                        foreach (PLInterface.ILibraryParameterInfo libraryParameterInfo4 in libraryParameterInfo3)
                        {
                            if (libraryParameterInfo4.TemplateReferenceType == templateParameter2.Name)
                            {
                                templateTypedParameters.Add(libraryParameterInfo4);
                            }
                        }
                        if (templateTypedParameters.Count > 0)
                        {
                            IList<TypeSystem.ISplSwType> candidateTypes = new List<TypeSystem.ISplSwType>(templateTypedParameters.Count);
                            foreach (PLInterface.ILibraryParameterInfo libraryParameterInfo5 in templateTypedParameters)
                            {
                                PLInterface.ILibraryParameterInfo libraryParameterInfo6;
                                if (dictionary.TryGetValue(libraryParameterInfo5.Name, out libraryParameterInfo6))
                                {
                                    TypeSystem.ISplSwType splSwType = libraryParameterInfo6.Type;
                                    // An old parameter that itself used a template contributes the
                                    // type that template had resolved to on the old part, not its
                                    // declared generic type.
                                    if (!string.IsNullOrEmpty(libraryParameterInfo6.TemplateReferenceType) && oldParamNameType != null && oldParamNameType.ContainsKey(libraryParameterInfo6.TemplateReferenceType))
                                    {
                                        splSwType = oldParamNameType[libraryParameterInfo6.TemplateReferenceType];
                                    }
                                    IList<TypeSystem.ISplSwType> templateParameterTypes = newInstruction.LibraryElementServices.GetTemplateParameterTypes(templateParameter2.Name, compilerType);
                                    bool isPermittedType = false;
                                    if (templateParameterTypes != null)
                                    {
                                        foreach (TypeSystem.ISplSwType splSwType2 in templateParameterTypes)
                                        {
                                            // A candidate is allowed when a permitted type of
                                            // known class has the same TypeClass, or the exact
                                            // same name with case respected. For permitted types
                                            // of one integer class, an old Int qualifies by class
                                            // even when the names differ.
                                            if (splSwType2.TypeClass != TypeSystem.TypeClass.Unknown && (splSwType.TypeClass == splSwType2.TypeClass || string.Compare(splSwType2.Name, splSwType.Name, false, CultureInfo.InvariantCulture) == 0))
                                            {
                                                isPermittedType = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (isPermittedType)
                                    {
                                        candidateTypes.Add(splSwType);
                                    }
                                }
                            }
                            if (candidateTypes.Count > 0)
                            {
                                // With candidates Int and Int the template is set to Int; with Int
                                // and Real the classes differ and the template is left alone. Only
                                // the first candidate's type is ever assigned.
                                bool sameTypeClass = true;
                                TypeSystem.ISplSwType splSwType3 = candidateTypes[0];
                                for (int k = 1; k < candidateTypes.Count; k++)
                                {
                                    if (candidateTypes[k].TypeClass != splSwType3.TypeClass)
                                    {
                                        sameTypeClass = false;
                                    }
                                }
                                if (sameTypeClass)
                                {
                                    TypeSystem.ISplSwType operandSoftwareType = newPolymorphicPartAttributes.GetOperandSoftwareType(templateParameter2.Name);
                                    if (operandSoftwareType.TypeClass == TypeSystem.TypeClass.Unknown || operandSoftwareType.TypeClass == TypeSystem.TypeClass.Void || operandSoftwareType.TypeClass != splSwType3.TypeClass)
                                    {
                                        result = true;
                                        newPolymorphicPartAttributes.Remove(TemplateType.Type, templateParameter2.Name);
                                        newPolymorphicPartAttributes.AddType(templateParameter2.Name, splSwType3);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Changes nothing unless the configuration asks for instance updates, the part has an
        /// instruction and its data block ident is an IDBBlock. The block is updated when the call
        /// was replaced or when the ident service says the block no longer fits the instruction.
        /// The result is UpdateDone or UpdateNotPossible depending on InstanceDBUtil, and
        /// UpdateNotNecessary when no update was tried.
        /// </summary>
        private UpdateDatablockResult UpdateInstanceDBForLREF(IFLDNetUpdateInstructionPart polymorphicPart, ICallUpdateConfiguration configuration, bool replacedCall)
        {
            UpdateDatablockResult result = UpdateDatablockResult.UpdateNotNecessary;
            if (polymorphicPart != null && configuration.UpdateInstanceDB)
            {
                IInstruction instruction = polymorphicPart.Instruction;
                IDBBlock dbBlock = (polymorphicPart.DataBlock == null) ? null : (polymorphicPart.DataBlock.Ident as IDBBlock);
                if (instruction != null && dbBlock != null)
                {
                    bool makeNewDatablockLocal = replacedCall;
                    if (!makeNewDatablockLocal && IdentInfo.DataBlockNeedsUpdate(instruction, dbBlock))
                    {
                        makeNewDatablockLocal = true;
                    }
                    if (makeNewDatablockLocal)
                    {
                        if (InstanceDBUtil.UpdateDatablock(dbBlock))
                        {
                            result = UpdateDatablockResult.UpdateDone;
                        }
                        else
                        {
                            result = UpdateDatablockResult.UpdateNotPossible;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The probes run in check-only mode, and || stops at the first one that reports a need, so
        /// later probes are not evaluated. Only then does UpdateLREFVersion change the net. The
        /// instance data block is checked afterwards in every case, on the returned part, or on the
        /// original part when the version update returned null. A replaced call clears Net.Routed.
        /// </summary>
        private IFLDNetUpdatePart UpdateCallForLREF(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            IFLDNetUpdatePart ifldnetUpdatePart = part;
            replacedCall = false;
            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;
            if (part is IFLDNetUpdateInstructionPart)
            {
                IFLDNetUpdateInstructionPart ifldnetUpdateInstructionPart = part as IFLDNetUpdateInstructionPart;
                TemplateParameterUpdateMode templateParameterUpdateMode = new TemplateParameterUpdateMode
                {
                    Check = true
                };
                if (this.InstructionIdentNeedsUpdate(ifldnetUpdateInstructionPart.Instruction) || this.TryUpdateTemplateParameters(ifldnetUpdateInstructionPart, templateParameterUpdateMode, configuration).UpdateRequired || this.UpdateNeedsInstance(ifldnetUpdateInstructionPart, templateParameterUpdateMode) || this.UpdateLREFAttributes(ifldnetUpdateInstructionPart, templateParameterUpdateMode) || this.CheckForEnEnoDisplayed(ifldnetUpdateInstructionPart, configuration))
                {
                    bool elementChanged;
                    ifldnetUpdatePart = this.UpdateLREFVersion(ifldnetUpdateInstructionPart, configuration, out elementChanged);
                    if (elementChanged)
                    {
                        replacedCall = true;
                    }
                }
                IFLDNetUpdateInstructionPart polymorphicPart = (ifldnetUpdatePart != null) ? ((IFLDNetUpdateInstructionPart)ifldnetUpdatePart) : ifldnetUpdateInstructionPart;
                instanceDBUpdateResult = this.UpdateInstanceDBForLREF(polymorphicPart, configuration, replacedCall);
            }
            if (replacedCall)
            {
                this.Net.Routed = false;
            }
            return ifldnetUpdatePart;
        }

        /// <summary>
        /// Each parameter list is checked on its own, so the same name in both the old and the new
        /// list is not a clash; only names repeated within one list, ignoring case, are. Every
        /// clash is logged against the part, and the method returns false when any list had one. A
        /// null array of lists passes.
        /// </summary>
        private bool CheckForCaseInsensitiveGenericInterfaceNames(IFLDNetUpdateInstructionPart polymorphicPart, params PLInterface.ILibraryParameterInfo[][] parameterListsToCheck)
        {
            if (polymorphicPart == null)
            {
                throw new ArgumentNullException("polymorphicPart");
            }
            bool result = true;
            if (parameterListsToCheck != null)
            {
                Check.CheckGenericInterfaceNames checkGenericInterfaceNames = new Check.CheckGenericInterfaceNames();
                PLInterface.ILibraryParameterInfo[][] parameterLists = parameterListsToCheck;
                for (int i = 0; i < parameterLists.Length; i++)
                {
                    IList<string> duplicatedNames = checkGenericInterfaceNames.Check(parameterLists[i]);
                    if (duplicatedNames != null && duplicatedNames.Count > 0)
                    {
                        result = false;
                        foreach (string current in duplicatedNames)
                        {
                            this.Net.MessageLogger.LogErrorForDupplicatedPinNamesInExpandedGenericInterface(polymorphicPart.UId, current);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Check only: it reports a needed change when the instruction is known not to allow ENO to
        /// be deactivated but the part has DisableENO set. With UpdateTemplateValue it also writes
        /// the value, which is always false at that point. When the instruction gives no answer,
        /// nothing is reported.
        /// </summary>
        private bool UpdateLREFAttributes(IFLDNetUpdateInstructionPart polymorphicPart, TemplateParameterUpdateMode updateMode)
        {
            bool result = false;
            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }
            if (updateMode.UpdateNet)
            {
                throw new ArgumentException("This method can not update the net. It can only check.", "updateMode");
            }
            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }
            if (polymorphicPart != null)
            {
                bool enoIsDeactivateable;
                if (InstructionExtension.TryGetEnoIsDeactivateable(polymorphicPart.Instruction, out enoIsDeactivateable) && !enoIsDeactivateable && polymorphicPart.DisableENO)
                {
                    result = true;
                    if (updateMode.UpdateTemplateValue)
                    {
                        polymorphicPart.DisableENO = enoIsDeactivateable;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Check only: it reports a needed change when the instruction's need for an instance
        /// differs from whether the part has a data block. Needs instance and has no DataBlock
        /// gives true, and no need with no block gives false. A missing or invalid instruction
        /// reports no change.
        /// </summary>
        private bool UpdateNeedsInstance(IFLDNetUpdateInstructionPart polymorphicPart, TemplateParameterUpdateMode updateMode)
        {
            bool result = false;
            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }
            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }
            if (updateMode.UpdateNet)
            {
                throw new ArgumentException("This method can not update the net. It can only check.", "updateMode");
            }
            if (polymorphicPart == null)
            {
                return false;
            }
            if (polymorphicPart.Instruction == null || !polymorphicPart.Instruction.IsValid())
            {
                return false;
            }
            bool needsInstance = polymorphicPart.Instruction.NeedsInstance();
            bool hasDataBlock = polymorphicPart.DataBlock != null;
            if (needsInstance != hasDataBlock)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Builds its own snapshot with a configuration that sets only Force; the passed
        /// configuration is not used for it. An Error from the display check also counts as needing
        /// an update, so the following version update runs and reports it there.
        /// </summary>
        private bool CheckForEnEnoDisplayed(IFLDNetUpdateInstructionPart polymorphicPart, ICallUpdateConfiguration configuration)
        {
            bool result = false;
            if (polymorphicPart != null)
            {
                UpdateLREFVersionData newUpdateLREFVersionDataInstance = this.GetNewUpdateLREFVersionDataInstance(polymorphicPart, new CallUpdateConfiguration.Impl.CallUpdateConfiguration
                {
                    Force = true
                });
                UpdateParameterReturnState updateParameterReturnState = new EnEnoDisplayedUpdateHelper(this.Net, polymorphicPart, newUpdateLREFVersionDataInstance).CheckForEnEnoDisplayed();
                result = (updateParameterReturnState.UpdateRequired || updateParameterReturnState.Error);
            }
            return result;
        }

        /// <summary>
        /// A new helper is made for each call, tied to the part, this net and the configuration;
        /// the update mode decides whether it only checks or also writes template values.
        /// </summary>
        private UpdateParameterReturnState TryUpdateTemplateParameters(IFLDNetUpdateInstructionPart polymorphicPart, TemplateParameterUpdateMode updateMode, ICallUpdateConfiguration configuration)
        {
            LREFUpdateTemplateParametersHelper lrefUpdateTemplateParametersHelper = new LREFUpdateTemplateParametersHelper(polymorphicPart, this.Net, configuration);
            return lrefUpdateTemplateParametersHelper.UpdateTemplateParameters(updateMode);
        }

        /// <summary>
        /// Every instruction part is handled here as an LREF part.
        /// </summary>
        private bool PartIsLREF(IFLDNetUpdatePart part)
        {
            return part is IFLDNetUpdateInstructionPart;
        }

        /// <summary>
        /// Runs only for instruction parts and only when the configuration asks for call updates;
        /// other parts pass through unchanged with no replacement reported. The base update works
        /// on the part the LREF step returned. Replacement is reported when either step replaced
        /// the call, and both data block results are merged by
        /// FldNetUpdate.CombineUpdateDatablockResult.
        /// </summary>
        protected override IFLDNetUpdatePart UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            IFLDNetUpdatePart ifldnetUpdatePart = part;
            replacedCall = false;
            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;
            if (this.PartIsLREF(part) && configuration.ProcessCallUpdateRequest)
            {
                bool replacedCallForLREF;
                UpdateDatablockResult updateDatablockResult;
                ifldnetUpdatePart = this.UpdateCallForLREF(part, configuration, out replacedCallForLREF, out updateDatablockResult);
                bool replacedCallByBase;
                UpdateDatablockResult instanceDBUpdateResult2;
                ifldnetUpdatePart = base.UpdateCall(ifldnetUpdatePart, configuration, out replacedCallByBase, out instanceDBUpdateResult2);
                replacedCall = (replacedCallForLREF || replacedCallByBase);
                instanceDBUpdateResult = FldNetUpdate.CombineUpdateDatablockResult(updateDatablockResult, instanceDBUpdateResult2);
            }
            return ifldnetUpdatePart;
        }

        /// <summary>
        /// A part without an instruction never needs an ident update.
        /// </summary>
        private bool InstructionIdentNeedsUpdate(IInstruction instruction)
        {
            return instruction != null && IdentRequiresCallUpdate.InstructionIdentNeedsUpdate(instruction);
        }

        /// <summary>
        /// Unlike UpdateCallForLREF, every probe runs here and the flags are OR-ed together. Data
        /// block flags come from the IEC instance-type check and from a data block that no longer
        /// fits its instruction; every other hit sets NeedsFlDiagramUpdate. Nothing in the net is
        /// written, since the update mode has only Check set.
        /// </summary>
        private CallUpdateType GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration)
        {
            CallUpdateType callUpdateType = CallUpdateType.NoUpdate;
            if (this.PartIsLREF(part))
            {
                IFLDNetUpdateInstructionPart ifldnetUpdateInstructionPart = (IFLDNetUpdateInstructionPart)part;
                TemplateParameterUpdateMode templateParameterUpdateMode = new TemplateParameterUpdateMode
                {
                    Check = true
                };
                if (this.InstructionIdentNeedsUpdate(ifldnetUpdateInstructionPart.Instruction))
                {
                    callUpdateType |= CallUpdateType.NeedsFlDiagramUpdate;
                }
                if (this.TryUpdateTemplateParameters(ifldnetUpdateInstructionPart, templateParameterUpdateMode, configuration).UpdateRequired)
                {
                    callUpdateType |= CallUpdateType.NeedsFlDiagramUpdate;
                }
                if (this.CheckForEnEnoDisplayed(ifldnetUpdateInstructionPart, configuration))
                {
                    callUpdateType |= CallUpdateType.NeedsFlDiagramUpdate;
                }
                if (this.UpdateNeedsInstance(ifldnetUpdateInstructionPart, templateParameterUpdateMode))
                {
                    callUpdateType |= CallUpdateType.NeedsFlDiagramUpdate;
                }
                if (this.Net.GetNewUpdateDataTypesForIECStarInstructionsInstance().IsInstructionToUpdateTheInstanceType(part))
                {
                    callUpdateType |= CallUpdateType.NeedsDataBlockUpdate;
                }
                if (ifldnetUpdateInstructionPart.DataBlock != null && IdentInfo.DataBlockNeedsUpdate(ifldnetUpdateInstructionPart.Instruction, ifldnetUpdateInstructionPart.DataBlock.Ident as IDBBlock))
                {
                    callUpdateType |= CallUpdateType.NeedsDataBlockUpdate;
                }
                if (this.UpdateSymbolXRefs(part, true))
                {
                    callUpdateType |= CallUpdateType.NeedsFlDiagramUpdate;
                }
                if (this.UpdateLREFAttributes(ifldnetUpdateInstructionPart, templateParameterUpdateMode))
                {
                    callUpdateType |= CallUpdateType.NeedsFlDiagramUpdate;
                }
            }
            return callUpdateType;
        }

        /// <summary>
        /// Records the part's instance, its instruction, the compile unit and the part's UId for a
        /// later instance-type update, when the IEC data-type helper selects this part.
        /// </summary>
        private void CollectInstructionInstancesToUpdate(IFLDNetUpdatePart part, IUpdateAllCallsStructure updateAllCallsStructure)
        {
            if (updateAllCallsStructure == null)
            {
                throw new ArgumentNullException("updateAllCallsStructure");
            }
            if (this.PartIsLREF(part))
            {
                IFLDNetUpdateInstructionPart ifldnetUpdateInstructionPart = (IFLDNetUpdateInstructionPart)part;
                if (this.Net.GetNewUpdateDataTypesForIECStarInstructionsInstance().IsInstructionToUpdateTheInstanceType(part))
                {
                    updateAllCallsStructure.AddInstanceToUpdateInfo(ifldnetUpdateInstructionPart.DataBlock.Ident.RefId, ifldnetUpdateInstructionPart.Instruction.RefId, this.Net.CompileUnit.RefID, part.UId);
                }
            }
        }

        /// <summary>
        /// Runs two independent instance steps: the instance-type update from an info built from
        /// this part's ident ids, then a data block update with UpdateInstanceDB forced on and no
        /// replaced call. Returns true when either step made a change.
        /// </summary>
        private bool InstanceUpdate(IFLDNetUpdatePart part)
        {
            bool result = false;
            if (this.PartIsLREF(part))
            {
                IFLDNetUpdateInstructionPart ifldnetUpdateInstructionPart = part as IFLDNetUpdateInstructionPart;
                if (ifldnetUpdateInstructionPart != null && ifldnetUpdateInstructionPart?.DataBlock?.Ident != null)
                {
                    IFLDNetUpdateDataTypesForIECStarInstructions newUpdateDataTypesForIECStarInstructionsInstance = this.Net.GetNewUpdateDataTypesForIECStarInstructionsInstance();
                    if (newUpdateDataTypesForIECStarInstructionsInstance.IsInstructionToUpdateTheInstanceType(ifldnetUpdateInstructionPart.DataBlock.Ident as IOperand, ifldnetUpdateInstructionPart.Instruction, this.Net.CompileUnit.RefID, ifldnetUpdateInstructionPart.UId))
                    {
                        result = newUpdateDataTypesForIECStarInstructionsInstance.UpdateInstanceFromInstanceUpdateInfo(new InstanceToUpdateInfoClass
                        {
                            InstructionIdentRefId = ifldnetUpdateInstructionPart.Instruction.RefId,
                            InstanceIdentRefId = ifldnetUpdateInstructionPart.DataBlock.Ident.RefId,
                            NetId = this.Net.CompileUnit.RefID,
                            UId = ifldnetUpdateInstructionPart.UId
                        });
                    }
                    if (this.UpdateInstanceDBForLREF(ifldnetUpdateInstructionPart, new CallUpdateConfiguration.Impl.CallUpdateConfiguration
                    {
                        UpdateInstanceDB = true
                    }, false) == UpdateDatablockResult.UpdateDone)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Instruction parts get their symbol cross-references updated for real; the same call with
        /// true in GetCallUpdateType only reports whether an update is needed.
        /// </summary>
        private bool UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part)
        {
            bool result = false;
            if (this.PartIsLREF(part))
            {
                result = this.UpdateSymbolXRefs(part, false);
            }
            return result;
        }

        /// <summary>
        /// Picks the configuration meant for LREF parts from the container.
        /// </summary>
        protected override ICallUpdateConfiguration GetCallUpdateConfiguration(ICallUpdateConfigurationContainer container)
        {
            return this.GetCallUpdateConfiguration(ConfigurationConsumer.LREF, container);
        }

        /// <summary>
        /// Interface entry point: resolves the LREF configuration from the container and runs the
        /// full update.
        /// </summary>
        IFLDNetUpdatePart IFLDPartUpdater.UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer configurationContainer, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            return this.UpdateCall(part, this.GetCallUpdateConfiguration(configurationContainer), out replacedCall, out instanceDBUpdateResult);
        }

        /// <summary>
        /// Interface entry point for the check-only report; it uses the same LREF configuration as
        /// the update.
        /// </summary>
        CallUpdateType IFLDPartUpdater.GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer configurationContainer)
        {
            return this.GetCallUpdateType(part, this.GetCallUpdateConfiguration(configurationContainer));
        }

        /// <summary>
        /// Interface entry point that passes straight to the private collector.
        /// </summary>
        void IFLDPartUpdater.CollectInstructionInstancesToUpdate(IFLDNetUpdatePart part, IUpdateAllCallsStructure updateAllCallsStructure)
        {
            this.CollectInstructionInstancesToUpdate(part, updateAllCallsStructure);
        }

        /// <summary>
        /// Interface entry point for the instance update of one part.
        /// </summary>
        bool IFLDPartUpdater.InstanceUpdate(IFLDNetUpdatePart part)
        {
            return this.InstanceUpdate(part);
        }

        /// <summary>
        /// Interface entry point for refreshing the symbol cross-references of one part.
        /// </summary>
        bool IFLDPartUpdater.UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part)
        {
            return this.UpdateGetSymbolPathAccesKind(part);
        }
    }
}
