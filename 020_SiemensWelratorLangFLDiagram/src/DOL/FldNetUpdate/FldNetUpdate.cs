/*
 * Applies update passes to one function-diagram network and reports whether the network changed,
 * needed no change, or could not be updated. Three part updaters (LREFUpdate, CREFUpdate,
 * PartUpdate) are created in that order, and most operations ask each of them in turn and combine
 * their answers. Call updates are chained: each updater gets the part returned by the previous
 * one, so a replaced call flows on to the next. Every operation reads and writes the network only
 * through the wrapper passed to the constructor, and failures and counts of updated calls go to
 * that network's message logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.PartUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate
{
    /// <summary>
    /// Holds the network wrapper and the fixed, ordered updater list; instances own no other state,
    /// so the methods can be called in any order.
    /// </summary>
    internal class FldNetUpdate : IFLDNetUpdate
    {
        #region fields

        /// <summary>
        /// Network being updated; set once in the constructor and never null afterwards.
        /// </summary>
        private IFLDNetUpdateNet m_Net;
        /// <summary>
        /// Ordered updaters; the order fixed in the constructor decides the order of chaining in
        /// UpdateCall and which IFldCallPartUpdater is found first.
        /// </summary>
        private IList<IFLDPartUpdater> m_FLDPartUpdater = new List<IFLDPartUpdater>();

        #endregion

        #region constructors and destructors

        /// <summary>
        /// Throws ArgumentNullException for a null net before any updater is built, so no updater
        /// ever receives a null network.
        /// </summary>
        public FldNetUpdate(IFLDNetUpdateNet net)
        {
            m_Net = net ?? throw new ArgumentNullException("net");
            m_FLDPartUpdater.Add(new LREFUpdate.LREFUpdate(Net));
            m_FLDPartUpdater.Add(new CREFUpdate.CREFUpdate(Net));
            m_FLDPartUpdater.Add(new PartUpdate.PartUpdate(Net));
        }

        #endregion

        #region private properties

        private IFLDNetUpdateNet Net
        {
            get
            {
                return m_Net;
            }
        }

        private IList<IFLDPartUpdater> FLDPartUpdater
        {
            get
            {
                return m_FLDPartUpdater;
            }
        }

        #endregion

        #region IFLDNetUpdate Members

        /// <summary>
        /// Runs the full update pass in this order: rebinding references whose types changed,
        /// retyping literal constants, and then either updating calls or only refreshing
        /// symbol-path access kinds. If any call fails, the result is UpdateNotPossible even when
        /// other changes were made. Otherwise it is Updated when anything changed, and NotNecessary
        /// when nothing did.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Improvements are not important to fix SICL_VSTOOLS-185")]
        public UpdateMakeResult UpdateMake(
            OperandUpdateInfo[] updateInfos, bool updateCalls, bool updateInstanceDBIfCallUpdate)
        {
            int updateCallsReplaced = 0;
            int unableToUpdateCalls = 0;
            bool net_changed = false;

            if (updateInfos != null)
            {
                foreach (var updateInfo in updateInfos)
                {
                    // Only TypesChanged entries rebind references; for example an entry with
                    // OldRefId 7 and NewRefId 9 gives every reference whose ident has RefId 7 the
                    // ident the ident manager returns for 9. References without an ident are
                    // skipped.
                    if (updateInfo.Reason == SyntaxCheckReason.TypesChanged)
                    {
                        foreach (var reference in m_Net.AccessHelper.GetReferences())
                        {
                            if (null != reference.Ident && reference.Ident.RefId == updateInfo.OldRefId)
                            {
                                net_changed = true;
                                reference.Ident = m_Net.IdentManager.GetIdent(updateInfo.NewRefId);
                            }
                        }
                    }
                }
            }

            // update literal constants
            if (UpdateOperandTypeOfLiteralConstantsOnlyPLC())
            {
                net_changed = true;
            }

            if (updateCalls)
            {
                ICallUpdateConfigurationContainer callUpdateConfiguration =
                    GetNewCallUpdateConfigurationContainer(
                        false, updateInstanceDBIfCallUpdate);

                // Iterates a copy taken with ToArray, so parts replaced by UpdateCall during the
                // loop do not change the sequence being enumerated.
                foreach (IFLDNetUpdatePart part in
                    m_Net.AccessHelper.GetParts()
                               .ToArray<IFLDNetUpdatePart>())
                {
                    bool needUpdateCall = false;
                    bool needCheckCodeBlockAndBlockInterfaceReference = false;

                    if (part != null)
                    {
                        // A part needs a call update when the combined answer of all updaters is
                        // anything other than NoNeedForUpdate.
                        if (GetCallUpdateType(part, callUpdateConfiguration) != CallUpdateType.NoNeedForUpdate)
                        {
                            needUpdateCall = true;
                        }

                        var callPart = part as IFLDCallPart;
                        // A call part with an invalid block interface but a valid instance is
                        // queued for a later recheck of its code block and interface references,
                        // independent of whether it also needs a call update.
                        if (callPart != null && callPart.IsInvalidBlockInterfaceInfo() && callPart.IsValidInstance())
                        {
                            needCheckCodeBlockAndBlockInterfaceReference = true;
                        }
                    }

                    if (needUpdateCall)
                    {
                        // The network counts as changed as soon as an update is attempted, even if
                        // the update then fails.
                        net_changed = true;
                        bool replacedCall;
                        UpdateDatablockResult updateDataBlockResult;
                        var newCall = UpdateCall(part, callUpdateConfiguration, out replacedCall, out updateDataBlockResult);
                        // Success needs both a resulting part and a combined instance-DB result
                        // other than UpdateNotPossible; a null part means some updater in the
                        // chain stopped it.
                        bool updateSucceeded = newCall != null && updateDataBlockResult != UpdateDatablockResult.UpdateNotPossible;
                        LogErrorIfUpdateCallFailed(updateSucceeded, part, updateDataBlockResult, newCall);
                        if (!updateSucceeded)
                        {
                            unableToUpdateCalls++;
                        }
                        // A call counts towards the logged total if any updater replaced it or the
                        // instance DB was updated.
                        if (replacedCall || updateDataBlockResult == UpdateDatablockResult.UpdateDone)
                        {
                            updateCallsReplaced++;
                        }
                    }

                    if (needCheckCodeBlockAndBlockInterfaceReference)
                    {
                        var callPart = part as IFLDCallPart;
                        if (callPart != null)
                        {
                            var callPartIdentInfo = FLDUnitCompilerImplHelper.GetCallPartNewIdentInfo(m_Net.CompileUnit, callPart.DataBlock.Ident, callPart.BlockIF, callPart.UId, callPart.CodeBlock.UId);
                            if (callPartIdentInfo != null)
                            {
                                // When neither the type operand nor the block interface info is
                                // valid, the call's cross-reference locations are deleted instead
                                // of the references being updated, and the network is not marked
                                // changed.
                                if (!callPartIdentInfo.TypeOperand.IsValid()
                                    && !callPartIdentInfo.BlockInterfaceInfo.IsValid())
                                {
                                    callPartIdentInfo.DeleteCallPartIdentInfoXRefLocations();
                                }
                                else
                                    net_changed |= UpdateCodeBlockAndBlockInterfaceReference(callPart, callPartIdentInfo);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without call updates, each part is only given the chance to refresh its
                // symbol-path access kind.
                foreach (IFLDNetUpdatePart part in
                   m_Net.AccessHelper.GetParts()
                              .ToArray<IFLDNetUpdatePart>())
                {
                    if (UpdateGetSymbolPathAccesKind(part))
                    {
                        net_changed = true;
                    }
                }
            }
            LogMessageForCallsUpdated(updateCallsReplaced);

            if (unableToUpdateCalls > 0)
                return UpdateMakeResult.UpdateNotPossible;

            else if (net_changed)
                return UpdateMakeResult.Updated;

            return UpdateMakeResult.NotNecessary;
        }

        /// <summary>
        /// Literal constants are retyped only when the target PLC reports IsPlusPLC; otherwise this
        /// returns false and touches nothing.
        /// </summary>
        private bool UpdateOperandTypeOfLiteralConstantsOnlyPLC()
        {
            bool netWasChanged = false;
            if (IsPlusPLC())
            {
                if (UpdateOperandTypeOfLiteralConstants())
                    netWasChanged = true;
            }
            return netWasChanged;
        }

        /// <summary>
        /// Passes every part of the network, together with the reparsing constant factory, to the
        /// network's constant retyping helper, and reports whether it changed anything.
        /// </summary>
        private bool UpdateOperandTypeOfLiteralConstants()
        {
            bool changed;
            Net.UpdateOperandTypeOfConstants.UpdateOperandTypeOfConstants(
                Net.AccessHelper.GetParts().Cast<IFLDPart>(),
                Net.UpdateOperandTypeOfConstants.CreateConstantWithCorrectTypeReparseValueString,
                out changed);
            return changed;
        }

        /// <summary>
        /// Lets each part's builder refresh its reference information; the compound assignment
        /// evaluates every part rather than stopping at the first change.
        /// </summary>
        public bool UpdateReferenceInformationForCompileAbleNet(out bool changedElement)
        {
            bool successful = true;
            changedElement = false;

            foreach (var part in m_Net.AccessHelper.GetParts())
            {
                changedElement |= part.PartBuilder.UpdateReferenceInformation();
            }
            return successful;
        }

        /// <summary>
        /// Marks every reference that has an already logged error or warning as erroneous. Its
        /// state is set to Error unless it is Error or Uninitialized, and the reference and its
        /// wire get the Erroneous layer. changedElement is set only when a value was actually
        /// altered, so a UId listed twice changes nothing on its second pass.
        /// </summary>
        public bool UpdateReferenceInformationForNotCompileAbleNet(out bool changedElement)
        {
            bool successful = true;
            changedElement = false;

            // get positions of wires and referenced operands with errors
            IList<int> listUId = new List<int>();

            foreach (var languageEventArgses in Net.MessageLogger.GetAlreadyLoggedErrorMessages())
            {
                if (languageEventArgses.Message != null)
                {
                    if (languageEventArgses.Message.CollectFeedbackMessageClass == Automation.CommonServices.MessageClass.Error || 
                        languageEventArgses.Message.CollectFeedbackMessageClass == Automation.CommonServices.MessageClass.Warning)
                        listUId.Add(languageEventArgses.UId);
                }
            }

            foreach (int iUId in listUId)
            {
                IFLDNetUpdateReference foundReference;
                if (m_Net.AccessHelper.TryGetReference(iUId, out foundReference))
                {
                    var wire = foundReference?.Wire;

                    if ((foundReference.State != OperandState.Error) && (foundReference.State != OperandState.Uninitialized))
                    {
                        foundReference.State = OperandState.Error;
                        changedElement = true;
                    }

                    if ((foundReference.Layer == null) || (foundReference.Layer.ElementLayer != ElementLayer.Erroneous))
                    {
                        foundReference.Layer = new Layer(ElementLayer.Erroneous);
                        changedElement = true;
                    }

                    if (wire != null)
                    {
                        if ((wire.Layer == null) || (wire.Layer.ElementLayer != ElementLayer.Erroneous))
                        {
                            wire.Layer = new Layer(ElementLayer.Erroneous);
                            changedElement = true;
                        }
                    }
                }
            }

            return successful;
        }

        /// <summary>
        /// Collects every part that needs a call update before changing any of them, then updates
        /// them one by one. Before each update the part is looked up again by UId and compared by
        /// reference, so a part that an earlier update replaced or removed is skipped. modified is
        /// true only when at least one call was replaced or had its instance DB updated.
        /// </summary>
        public bool UpdateAllCalls(bool updateInstanceDB, out bool modified)
        {
            modified = false;
            bool successfull = true;
            int updatedCalls = 0;
            ICallUpdateConfigurationContainer callUpdateConfiguration = 
                GetNewCallUpdateConfigurationContainer(false, updateInstanceDB);

            // collect calls which have to be updated
            IList<IFLDNetUpdatePart> callsToUpdate = new List<IFLDNetUpdatePart>();
            foreach (IFLDNetUpdatePart part in
                m_Net.AccessHelper.GetParts())
            {
                if (GetCallUpdateType(part, callUpdateConfiguration) != CallUpdateType.NoNeedForUpdate)
                    callsToUpdate.Add(part);
            }

            // execute update
            if (callsToUpdate.Count > 0)
            {
                foreach (IFLDNetUpdatePart part in
                    callsToUpdate)
                {
                    bool replacedCall;
                    IFLDNetUpdatePart currentPart;
                    if (m_Net.AccessHelper.TryGetPart(part.UId, out currentPart) &&
                        ReferenceEquals(currentPart, part))
                    {
                        UpdateDatablockResult updateDataBlockResult;
                        var newCall = UpdateCall(part, callUpdateConfiguration, out replacedCall, out updateDataBlockResult);
                        // successfull stays false once any call fails, so the return value reflects
                        // all calls processed, not only the last one.
                        bool callSucceeded = (null != newCall) && (UpdateDatablockResult.UpdateNotPossible != updateDataBlockResult);
                        successfull &= callSucceeded;
                        LogErrorIfUpdateCallFailed(callSucceeded, part, updateDataBlockResult, newCall);
                        if (replacedCall || updateDataBlockResult == UpdateDatablockResult.UpdateDone)
                        {
                            updatedCalls++;
                        }
                    }
                }
                
                LogMessageForCallsUpdated(updatedCalls);

                if (updatedCalls > 0)
                    modified = true;
            }
            return successfull;
        }

        /// <summary>
        /// Updates one call found by UId, using a fresh configuration built from forceUpdate and
        /// updateInstanceDB, and returns the resulting part or null when the chain stopped.
        /// </summary>
        public IFLDPart UpdateCall(int uId, bool forceUpdate, bool updateInstanceDB, out bool replacedCall)
        {
            IFLDNetUpdatePart partToUpdate;
            m_Net.AccessHelper.TryGetPart(uId, out partToUpdate);
            UpdateDatablockResult updateDataBlockResult;
            return (IFLDPart)UpdateCall(partToUpdate, GetNewCallUpdateConfigurationContainer(forceUpdate, updateInstanceDB), out replacedCall, out updateDataBlockResult);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null structure; otherwise every updater sees every
        /// part of a non-empty network and adds the instances it wants updated.
        /// </summary>
        public void CollectInstructionInstancesToUpdate(IUpdateAllCallsStructure updateAllCallsStructure)
        {

            if (updateAllCallsStructure == null)
            {
                throw new ArgumentNullException("updateAllCallsStructure");
            }

            IFLDNetUpdateNetAccessHelper parts = m_Net == null ? null : m_Net.AccessHelper;
            if (parts != null && !parts.IsEmpty())
            {
                foreach (IFLDNetUpdatePart fLDPart in parts.GetParts())
                {
                    foreach (IFLDPartUpdater appElementUpdater in FLDPartUpdater)
                    {
                        appElementUpdater.CollectInstructionInstancesToUpdate(fLDPart, updateAllCallsStructure);
                    }
                }
            }
        }

        /// <summary>
        /// Runs every updater on the found part without stopping early and returns true if any of
        /// them updated it; an unknown UId returns false.
        /// </summary>
        public bool InstanceUpdate(int uid)
        {
            bool updated = false;

            IFLDNetUpdatePart foundPart;
            if (m_Net.AccessHelper.TryGetPart(uid, out foundPart))
            {
                foreach (IFLDPartUpdater appElementUpdater in FLDPartUpdater)
                {
                    if (appElementUpdater.InstanceUpdate(foundPart))
                        updated = true;
                }
            }

            return updated;
        }

        /// <summary>
        /// Public query that always uses forceUpdate and updateInstanceDB set to true, so it can
        /// report a need that UpdateMake, running without force, would not act on.
        /// </summary>
        public CallUpdateType GetCallUpdateType(IFLDPart part)
        {
            ICallUpdateConfigurationContainer callUpdateConfigurationContainer = GetNewCallUpdateConfigurationContainer(true, true);

            return GetCallUpdateType((IFLDNetUpdatePart)part, callUpdateConfigurationContainer);
        }

        /// <summary>
        /// Runs the location content check with repair enabled and reports success only when no
        /// UId-based and no ident-based location errors remain, treating missing result lists as
        /// empty.
        /// </summary>
        public bool UpdateAllXRefLocactions()
        {
            IClientLocationContentCheck check = m_Net.GetNewFLDLocationContentCheckInstance();
            check.CheckLocationDetails(true);
            return (check?.RepairResultContainer?.LocationsWithErrorsUIdBased?.Count ?? 0) == 0 && (check?.RepairResultContainer?.LocationsWithErrorsIdentBased?.Count ?? 0) == 0;
        }

        /// <summary>
        /// Delegates to the first updater implementing IFldCallPartUpdater and returns false when
        /// none of the three does.
        /// </summary>
        public bool UpdateCodeBlockAndBlockInterfaceReference(IFLDCallPart callPart, ICallPartIdentInfo callPartIdentInfoToUpdate)
        {
            IFldCallPartUpdater fldCallPartUpdater = FLDPartUpdater.FirstOrDefault(a => a is IFldCallPartUpdater) as IFldCallPartUpdater;
            if (fldCallPartUpdater == null) return false;

            return fldCallPartUpdater.UpdateCodeBlockAndBlockInterfaceReference(callPart as IFLDNetUpdatePart, callPartIdentInfoToUpdate);
        }

        #endregion

        #region private and helper methods

        /// <summary>
        /// The compile unit's parent must implement ITargetInfoProvider, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private bool IsPlusPLC()
        {
            var targetInfoProvider = (ITargetInfoProvider)m_Net.CompileUnit.Parent;
            return targetInfoProvider.PLC.IsPlusPLC;
        }

        /// <summary>
        /// Starts from NoNeedForUpdate and ORs in each updater's answer, so the result combines the
        /// needs reported by all three.
        /// </summary>
        private CallUpdateType GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer callUpdateConfigurationContainer)
        {
            CallUpdateType callUpdateType = CallUpdateType.NoNeedForUpdate;

            foreach (var appElementUpdater in FLDPartUpdater)
            {
                callUpdateType |= appElementUpdater.GetCallUpdateType(part, callUpdateConfigurationContainer);
            }

            return callUpdateType;
        }

        /// <summary>
        /// Chains the updaters: each one receives the part returned by the previous updater.
        /// replacedCall becomes true if any updater replaced the call, and the instance-DB results
        /// are merged with CombineUpdateDatablockResult. A null part from any updater ends the
        /// chain and is returned. A null input returns null with UpdateNotNecessary.
        /// </summary>
        private IFLDNetUpdatePart UpdateCall(IFLDNetUpdatePart partToUpdate, ICallUpdateConfigurationContainer callUpdateConfigurationContainer, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            replacedCall = false;
            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;

            if (partToUpdate == null)
                return null;

            IFLDNetUpdatePart newPart = null;
            foreach (var appElementUpdater in FLDPartUpdater)
            {
                bool replacedCallForUpdater;
                UpdateDatablockResult instanceDBUpdateResultForSpecificUpdater;
                newPart = appElementUpdater.UpdateCall(partToUpdate, callUpdateConfigurationContainer, out replacedCallForUpdater, out instanceDBUpdateResultForSpecificUpdater);

                if (replacedCallForUpdater)
                    replacedCall = true;
                instanceDBUpdateResult = CombineUpdateDatablockResult(instanceDBUpdateResultForSpecificUpdater, instanceDBUpdateResult);

                if (newPart == null)
                    break;

                if (newPart != null)
                    partToUpdate = newPart;
            }
            return newPart;
        }

        /// <summary>
        /// Every configuration also carries the network's setting for deleting actual parameters on
        /// adaption and whether the code block is a locked instance of a library user type.
        /// </summary>
        private ICallUpdateConfigurationContainer GetNewCallUpdateConfigurationContainer(bool forceUpdate, bool updateInstanceDB)
        {
            return CallUpdateConfigurationFactory.GetCallUpdateConfigurationContainer(
                forceUpdate, updateInstanceDB, m_Net.GetSettingsValueForDeleteActualParameterOnAdaption(), m_Net.CodeBlockIsLockedInstanceOfLibraryUserType());
        }

        /// <summary>
        /// Merges two instance-DB results by precedence UpdateDone over UpdateNotPossible over
        /// UpdateNotNecessary. For example, UpdateDone with UpdateNotPossible yields UpdateDone, so
        /// one updater's success hides another's failure from the caller's success check.
        /// </summary>
        internal static UpdateDatablockResult CombineUpdateDatablockResult(UpdateDatablockResult instanceDBUpdateResultForLREF, UpdateDatablockResult instanceDBUpdateResultBase)
        {
            if (instanceDBUpdateResultForLREF == UpdateDatablockResult.UpdateDone ||
                            instanceDBUpdateResultBase == UpdateDatablockResult.UpdateDone)
                return UpdateDatablockResult.UpdateDone;
            else if (instanceDBUpdateResultForLREF == UpdateDatablockResult.UpdateNotPossible ||
                    instanceDBUpdateResultBase == UpdateDatablockResult.UpdateNotPossible)
                return UpdateDatablockResult.UpdateNotPossible;
            else
                return UpdateDatablockResult.UpdateNotNecessary;
        }

        /// <summary>
        /// Asks every updater, without stopping early, and reports a change if any of them made
        /// one.
        /// </summary>
        private bool UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part)
        {
            bool netChanged = false;

            foreach (var appElementUpdater in FLDPartUpdater)
            {
                if (appElementUpdater.UpdateGetSymbolPathAccesKind(part))
                {
                    netChanged = true;
                }
            }
            return netChanged;
        }

        /// <summary>
        /// Logs only a positive count, so a pass that updated nothing writes no message.
        /// </summary>
        private void LogMessageForCallsUpdated(int count)
        {
            if (count > 0)
            {
                m_Net.MessageLogger.LogMessageForCallsUpdated(count);
            }
        }

        /// <summary>
        /// The two logs are independent. A failed update is logged against the old part, with an
        /// instruction-specific message for instruction parts. An update that produced a part but
        /// could not update the instance DB is also logged against that part's data block, which
        /// requires the new part to be an IFLDNetUpdateCallPart.
        /// </summary>
        private void LogErrorIfUpdateCallFailed(bool updateCallSucceded, IFLDNetUpdatePart oldCall, UpdateDatablockResult updateDatablockResult, IFLDNetUpdatePart newCall)
        {
            if (!updateCallSucceded)
            {
                if (oldCall is IFLDNetUpdateInstructionPart)
                {
                    m_Net.MessageLogger.LogErrorForUpdateCallFailedForInstructionPart(oldCall.UId);
                }
                else
                {
                    m_Net.MessageLogger.LogErrorForUpdateCallFailedForPart(oldCall.UId);
                }
            }
            if (null != newCall && updateDatablockResult == UpdateDatablockResult.UpdateNotPossible)
            {
                m_Net.MessageLogger.LogErrorForUpdateCallFailedForInstance(((IFLDNetUpdateCallPart)newCall).DataBlock.UId);
            }
        }

        #endregion
    }
}
