/*
 * Updates a call box in a diagram network after the interface of the called block has changed. It
 * builds a replacement call part from the current interface and matches old parameters to new
 * ones, deciding for each whether its wire is kept, opened or deleted. It then moves wires and pin
 * attributes onto the new part, deletes the old part and gives the new one the old UId. UpdateCall
 * is the entry point: it runs UpdateCallForCREF, then the instance-DB update, the attribute update
 * and the base class update, and merges their results. The state of one update lives in an
 * UpdateCallForCREFData object. Its ParameterRelationList is filled by the deleted-parameter check
 * and then read and changed by the later checks and by DoUpdateCallForCREF, so those steps must
 * run in the order shown. GetCallUpdateType only combines flags that say whether an update is
 * needed and builds no part; the explicit interface members resolve the configuration and forward
 * to these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl;
using Siemens.Welrator.Lang.FLD.TextLad.SyntaxCheck.Internal.SCT;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Interfaces.SymbolInfo;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Toolbox.Tia.Constants;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Validators;
using Siemens.Welrator.PlcLanguages.BlockLogicOnlineInternal.IdedILGeneration;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.PlcLanguages.CallUpdate.Instance;
using Siemens.Welrator.PlcLanguages.MC7plus.External.Internal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate
{
    /// <summary>
    /// CREF call part update.
    /// </summary>
    internal class CREFUpdate : CREFAndLREFUpdateBase, IFLDPartUpdater, IFldCallPartUpdater
    {
        /// <summary>
        /// Operation id written into the cross-reference location that is built for the new call
        /// when the old block interface ident has no location for the old part.
        /// </summary>
        private const int CallInstructionOperationId = 64;

        /// <summary>
        /// Hands the net to the base class; every method here reaches the net, its builders, ident
        /// manager and UId provider through this.Net.
        /// </summary>
        public CREFUpdate(IFLDNetUpdateNet net)
            : base(net)
        {
        }


        /// <summary>
        /// Gives every numbered parameter pin of the new call part that still has no wire a new
        /// wire with a reference, so each formal parameter ends up connected. DoUpdateCallForCREF
        /// calls it after the old wires were moved over, so only pins that received no old wire are
        /// affected.
        /// </summary>
        private void HandleMissingWiresAndReferences(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            // The null filter comes before the Pin access so that null entries from GetConnections
            // are dropped before they are dereferenced.
            var missingConnections = updateCallForCREFData
                .NewCallPart.AccessHelper.GetConnections().Where(a => a != null).Where(a => a.Pin.IsNumbered)
                .Where(a => (a.Wire == null));

            foreach (var conn in missingConnections)
            {
                UpdateElementHelper.CreateNewWireAndReferenceForUnconnectedParameterConnection((IFLDPartConnection)conn);
            }
        }

        /// <summary>
        /// Collects parameter connections of the new call part that may need a default actual
        /// value, then parses the callee parameter's predefined assignment into the first reference
        /// of each connection's wire. It is the last step of DoUpdateCallForCREF and runs after
        /// HandleMissingWiresAndReferences, so collected connections without a matching relation
        /// already have a wire with a reference when the wire is accessed below.
        /// </summary>
        private void AddPredefinedValue(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
                throw new ArgumentNullException("updateCallForCREFData");

            var connectionsWithPossiblePredefinedValues = new List<IFLDPartConnection>();

            // Only numbered pins are considered, so EN, ENO and the bad-in pin never get a
            // predefined value.
            foreach (var connection in updateCallForCREFData.NewCallPart.AccessHelper.GetConnections().Where(a => a.Pin.IsNumbered))
            {
                // The relation is found by reference identity with the new connection; if several
                // relations match, the first one is used, and connections that no relation points
                // to give null.
                var relationOrNull = updateCallForCREFData.ParameterRelationList.Where(a => (a.NewConnection == connection)).FirstOrDefault();

                // Selects a rewired connection whose wire links exactly two connections, whose
                // first reference still has no ident, and whose parameter type name differs
                // between the old and the new interface. Example: an INT parameter that became
                // REAL, wired to an empty reference, is collected; if the type name is unchanged,
                // nothing is added and the reference keeps its state.
                if (relationOrNull != null && relationOrNull.KindUpdateConnection && relationOrNull.NewConnection?.Wire?.AccessHelper?.ConnectionCount == 2 &&
                    relationOrNull.NewConnection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null &&
                    relationOrNull.NewConnection.Wire.AccessHelper.GetReferences().FirstOrDefault().Ident == null &&
                    relationOrNull.OldBlockParameterInfo != null &&
                    relationOrNull.NewBlockParameterInfo != null &&
                    !string.Equals(relationOrNull.OldBlockParameterInfo.Type.Name, relationOrNull.NewBlockParameterInfo.Type.Name))
                {
                    // there is no predefined value, but the data type changed
                    // we should add a predefined value
                    connectionsWithPossiblePredefinedValues.Add((IFLDPartConnection)connection);
                }
                else if (relationOrNull == null)
                {
                    //there is no matching old block parameter info, because of
                    // added blocklocal variable or because of a changed data type
                    connectionsWithPossiblePredefinedValues.Add((IFLDPartConnection)connection);
                }
            }

            // The parser container is registered only when at least one connection was collected,
            // and stays registered for the whole loop because ParseIdent runs inside it.
            if (connectionsWithPossiblePredefinedValues.Any())
            {
                using (this.Net.SyntaxCheckAndParserContainer.Register())
                {
                    var newBlockInterfaceInfo = updateCallForCREFData.NewBlockInterfaceInfo;

                    foreach (var con in connectionsWithPossiblePredefinedValues)
                    {
                        // Pin numbers are 1-based while BlockParameterInfos is 0-based: pin number
                        // 3 reads BlockParameterInfos[2].
                        var index = con.UId.PinNumber.GetValueOrDefault() - 1;

                        var blockParameter = newBlockInterfaceInfo.BlockParameterInfos[index].GetMember();

                        if (blockParameter != null)
                        {
                            // A null or empty predefined assignment means the callee declares no
                            // default, and the connection is left unchanged.
                            string predefinedValue = blockParameter.GetPredefinedAssignment();

                            if (!string.IsNullOrEmpty(predefinedValue))
                            {
                                predefinedValue = predefinedValue.RemoveQuotes(true);

                                // The parsed value goes into the first reference on the wire.
                                var firstRef = con.Wire.AccessHelper.GetReferences().First();

                                // The location the reference expects is reused when it exists;
                                // otherwise a visible assignment location in this compile unit is
                                // built, keyed by the reference's UId.
                                var xrefLocation = firstRef.TryGetExpectedXRefLocation() ??
                                    new CrossRefLocation()
                                    {
                                        AccessKind = CrossRefAccessKind.Assignment,
                                        NetId = this.Net.AccessHelper.CompileUnitRefID,
                                        UId = firstRef.UId,
                                        Hidden = false
                                    };

                                // Only a non-null parse result is written; otherwise the reference
                                // and the layer flags stay as they were.
                                var val = this.Net.ParseIdent(predefinedValue, xrefLocation, null);

                                if (val != null)
                                {
                                    firstRef.Ident = val;

                                    // Both the wire and the reference are put on the code layer
                                    // together with the new value.
                                    con.Wire.Layer.IsLayerCode = firstRef.Layer.IsLayerCode = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a call part for the callee's current interface with a fresh UId at the old part's
        /// position and stores it with SetNewCallPart. It returns without a part when TypeOperand
        /// is null, when the ident manager yields no current interface ident, or when that ident is
        /// not valid; UpdateCallForCREF detects this by NewCallPart being null.
        /// </summary>
        private void CreateAndAddNewCallPart(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            if (updateCallForCREFData.OldBlockInterfaceInfo == null &&
                updateCallForCREFData.OldBlockInterfaceInfo.RefId == 0)
                return;

            if (updateCallForCREFData.TypeOperand == null)
                return;

            // The location starts as the location the old interface ident holds for the old part,
            // if there is one.
            CrossRefLocation? oldLocation = null;

            if (updateCallForCREFData.OldCallPart != null && updateCallForCREFData.OldBlockInterfaceInfo != null)
            {
                oldLocation = IdentInfo.GetXRefLocationFromIdent(updateCallForCREFData.OldBlockInterfaceInfo,
                    this.Net.AccessHelper.CompileUnitRefID, updateCallForCREFData.OldCallPart.UId);
            }
            var blockInterfaceInfoPart = updateCallForCREFData.OldCallPart;
            // The new UId is taken before the location is built because the location must carry
            // it.
            var newUid = this.Net.UIdProvider.GetUId();
            if (oldLocation == null)
            {
                oldLocation = new CrossRefLocation(
                    CrossRefAccessKind.NoAccess, 0, null, this.Net.AccessHelper.CompileUnitRefID, CallInstructionOperationId, newUid, false);
            }
            else
            {
                oldLocation = new CrossRefLocation(
                    (CrossRefAccessKind)oldLocation.Value.AccessKind, oldLocation.Value.LineNo, oldLocation.Value.Name, oldLocation.Value.NetId, oldLocation.Value.OperationId, newUid, oldLocation.Value.Hidden);
            }

            // The ident manager returns the current interface ident for the new location, based on
            // the old interface ident; null ends the update without a new part.
            var blockInterfaceInfo = this.Net.IdentManager.GetCurrentBlockInterfaceInfoIdent(oldLocation.Value, updateCallForCREFData.OldBlockInterfaceInfo);
            if (blockInterfaceInfo == null)
            {
                return;
            }

            // When the current ident is not valid and is a different ident than the old one (RefId
            // differs), the location just given for the new UId is deleted from it before
            // returning, so that ident keeps no location for a part that is never built.
            if (!blockInterfaceInfo.IsValid())
            {
                if (updateCallForCREFData.OldBlockInterfaceInfo.RefId != blockInterfaceInfo.RefId)
                {
                    blockInterfaceInfo.DeleteLocation(oldLocation.Value.NetId, oldLocation.Value.UId);
                }
                return;
            }

            // The new part keeps the old gate type and gets copies of the old data block and code
            // block references with their idents; a missing reference stays null.
            var newPart = this.Net.NetBuilder.CreatePartForCallPart(newUid,
                updateCallForCREFData.OldCallPart.GateFacade.GateType,
                blockInterfaceInfo, blockInterfaceInfoPart.DataBlock?.CopyReferenceToNewReferenceWithIdent(),
                blockInterfaceInfoPart.CodeBlock?.CopyReferenceToNewReferenceWithIdent(),
                BuilderHelper.ElementAddMode.Insert, // insert position will be changed by ChangeUIdOfPart later
                blockInterfaceInfoPart.PartIndexInNetPartsList);

            updateCallForCREFData.SetNewCallPart(newPart);
        }

        /// <summary>
        /// Stores, for each old parameter position, the matching index in the new interface into
        /// OldParameterNumToNewParameterNum. If either interface is null, the list is not set. The
        /// method returns true on every path, so it never stops the check chain by itself.
        /// </summary>
        private static bool CreateOldParameterNumToNewParameterNumList(UpdateCallForCREFData updateCallForCREFData)
        {
            bool checkOk = true;

            if (updateCallForCREFData.OldBlockInterfaceInfo != null
                && updateCallForCREFData.NewBlockInterfaceInfo != null)
            {
                // A null result from the matcher is replaced by an empty list.
                IList<NewParaNumRelation> oldParameterNumToNewParameterNum =
                    ParameterMatchingHelper.GetListOfNewParaNums(
                        updateCallForCREFData.OldBlockInterfaceInfo,
                        updateCallForCREFData.NewBlockInterfaceInfo) ?? new List<NewParaNumRelation>();

                // Make sure that each new parameter num is used at most once. This will be
                // the case only if both oldBlockInterfaceInfo and newBlockInterfaceInfo
                // contain user defined block parameters that do not have unique names.
                ParameterMatchingHelper.EnsureUniqueNewParaNums(oldParameterNumToNewParameterNum);

                // GetNewParameterRelation indexes this list by old parameter number minus one, so
                // it must be set before CheckIfDeletedParametersCanBeTakenCareOf runs.
                updateCallForCREFData.OldParameterNumToNewParameterNum = oldParameterNumToNewParameterNum;
            }
            return checkOk;
        }

        /// <summary>
        /// Returns true only for a non-null wire end that is not a reference element, that is, a
        /// parameter fed by another element rather than by an operand; null and references give
        /// false.
        /// </summary>
        private bool IsConnectionPreConnected(IFLDNetUpdateWireConnection iCon)
        {
            var reference = iCon as IFLDNetUpdateReference;

            if (iCon == null || reference != null)
            // return false if reference afterwise WireBuilder.CreatePreConnectedRef and WireBuilder.CreatePreConnectedValue will come inordination
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the instance data block of an FB call. The result stays UpdateNotNecessary
        /// unless the configuration allows instance updates and either the call was replaced or
        /// DataBlockNeedsUpdate reports the instance as out of date. The update is tried only when
        /// the code block ident is an FB and the data block ident is a DB; the bool from
        /// UpdateDatablock maps to UpdateDone or UpdateNotPossible.
        /// </summary>
        private UpdateDatablockResult UpdateInstanceDBForCREF(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration, bool replacedCall)
        {
            UpdateDatablockResult updateResult = UpdateDatablockResult.UpdateNotNecessary;
            if (part != null && configuration.UpdateInstanceDB)
            {
                var shouldUpdate = replacedCall;

                // An InstanceDB of a FB can be also updated when the declaration in the FB change, so MemberDecl alone does not indicate it.
                if (!shouldUpdate)
                {
                    // Without a replacement, the decision is delegated to DataBlockNeedsUpdate,
                    // which needs the code block, interface and data block references all present.
                    var callPart = part as IFLDNetUpdateCallPart;
                    if (callPart != null && callPart.BlockIF != null && callPart.CodeBlock != null && callPart.DataBlock != null)
                    {
                        shouldUpdate = IdentInfo.DataBlockNeedsUpdate(callPart.CodeBlock.Ident as IFBBlock, callPart.BlockIF, callPart.DataBlock.Ident as IDBBlock);
                    }
                }

                if (shouldUpdate)
                {
                    var callPart = part as IFLDNetUpdateCallPart;
                    // Example: an FC call has no data block, so even after a replacement the
                    // result stays UpdateNotNecessary.
                    if (callPart != null && callPart.CodeBlock != null && callPart.CodeBlock.Ident is IFBBlock && callPart.DataBlock != null && callPart.DataBlock.Ident is IDBBlock)
                    {
                        if (InstanceDBUtil.UpdateDatablock(callPart.DataBlock.Ident as ITypeOperand))
                        {
                            updateResult = UpdateDatablockResult.UpdateDone;
                        }
                        else
                        {
                            updateResult = UpdateDatablockResult.UpdateNotPossible;
                        }
                    }
                }
            }
            return updateResult;
        }

        /// <summary>
        /// Runs one call update. It returns the old part when there is nothing to do (no call part,
        /// no old interface, or an interface ident that needs no update), null when the update
        /// cannot or may not be done, and the new part after a replacement. The checks are chained
        /// with &amp;&amp; so each runs only if the previous ones passed; on failure the new part
        /// is deleted and only the old part remains in the net.
        /// </summary>
        private IFLDNetUpdatePart UpdateCallForCREF(IFLDNetUpdatePart part,
            ICallUpdateConfiguration configuration,
            out bool replacedCall,
            out UpdateDatablockResult instanceDBUpdateResult)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            // Both out values are set before the first return, as C# requires.
            replacedCall = false;

            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;

            // The data object derives the old call part, old and new interfaces, old block type
            // and type operand from the part and the configuration.
            UpdateCallForCREFData updateCallForCREFData = new UpdateCallForCREFData(part, configuration);

            // Check if OldCallPart is null
            if (updateCallForCREFData.OldCallPart == null)
            {
                return updateCallForCREFData.OldPart;
            }

            // Check if OldBlockInterfaceInfo is null
            if (updateCallForCREFData.OldBlockInterfaceInfo == null)
            {
                return updateCallForCREFData.OldCallPart;
            }

            // Check if TypeOperand is null
            if (updateCallForCREFData.TypeOperand == null)
            {
                return null;
            }

            // Check if TypeOperand has invalid ident state
            if ((long)IdentState.NotExists == (long)updateCallForCREFData.TypeOperand.IdentState)
            {
                return null;
            }

            // Check if old callee block type is handled
            if (!CheckForHandledCalleeType(updateCallForCREFData))
            {
                return null;
            }

            // Check if TypeOperand has bad ident state (stale, no link, wrong symbol)
            if (((long)updateCallForCREFData.TypeOperand.IdentState & (long)IdentState.FOLLOW_ERROR) != 0)
            {
                return null;
            }

            // The update only proceeds if the block interface ident needs an update.
            if (!BlockInterfaceInfoIdentNeedsUpdate(updateCallForCREFData.OldBlockInterfaceInfo))
            {
                return updateCallForCREFData.OldCallPart;
            }

            // From here on the new part exists in the net next to the old one, so every later
            // failure must delete it.
            CreateAndAddNewCallPart(updateCallForCREFData);

            // Check if NewCallPart is null
            if (updateCallForCREFData.NewCallPart == null)
            {
                return null;
            }

            // The block type check runs first; CheckIfDeletedParametersCanBeTakenCareOf then fills
            // ParameterRelationList, which the software type and position checks filter by
            // KindUpdateConnection and may change.
            bool checkOk = CreateOldParameterNumToNewParameterNumList(updateCallForCREFData);

            // Check interface block type and operand block type
            checkOk = checkOk && CheckIfNewBlockInterfaceAndTypeOperandBlockTypeMatch(updateCallForCREFData);

            // Check if deleted parameters can be taken care of
            checkOk = checkOk && CheckIfDeletedParametersCanBeTakenCareOf(updateCallForCREFData);

            // Check if changed operand software type can be taken care of
            checkOk = checkOk && CheckIfChangedOperandSoftwareTypeCanBeTakenCareOf(updateCallForCREFData);

            // Check if position changes (of formal parameters) can be taken care of
            checkOk = checkOk && CheckIfPositionChangeCanBeTakenCareOf(updateCallForCREFData);

            if (!checkOk)
            {
                // A failed check removes the new part and leaves the old call untouched.
                updateCallForCREFData.NewCallPart.PartBuilder.Delete();

                return null;
            }

            // Whatever DoUpdateCallForCREF returns, replacedCall is true on this path because it
            // is set again below.
            if (DoUpdateCallForCREF(updateCallForCREFData))
            {
                replacedCall = true;
            }

            // The old part is deleted only after DoUpdateCallForCREF has moved all of its wires to
            // the new part.
            updateCallForCREFData.OldCallPart.PartBuilder.Delete();

            // The new part takes over the old part's UId after the old part was deleted.
            ChangeTheUIDOfTheNewCallPartBackToTheUIDOfTheOldCallPart(updateCallForCREFData);

            // The code block ident's cross-reference location is aligned last, when the new part
            // already carries its final UId.
            UpdateTypeOperandXRefLocation(updateCallForCREFData);

            // the new call part will be routed later
            this.Net.Routed = false;
            replacedCall = true;

            return updateCallForCREFData.NewCallPart;
        }

        /// <summary>
        /// Gives the new part's data block and code block references the UIds of the old ones,
        /// using 0 when an old reference is missing. ChangeUIdOfPart then returns the part under
        /// the old part's UId, and that result replaces NewCallPart in the data because later steps
        /// must use it.
        /// </summary>
        private static void ChangeTheUIDOfTheNewCallPartBackToTheUIDOfTheOldCallPart(UpdateCallForCREFData updateCallForCREFData)
        {
            updateCallForCREFData.NewCallPart.SetUIdOfCodeBlockAndDataBlockReference(updateCallForCREFData.OldInstance?.UId ?? 0, updateCallForCREFData.OldCodeBlock?.UId ?? 0);
            updateCallForCREFData.SetNewCallPart((IFLDNetUpdateCallPart)updateCallForCREFData.NewCallPart.PartBuilder.ChangeUIdOfPart(updateCallForCREFData.OldCallPart.UId));
        }

        /// <summary>
        /// Compares the location the code block reference expects with the location its ident holds
        /// for the new part in this compile unit. Only when both exist and differ in content is the
        /// ident moved to the expected location; any null on the way leaves everything unchanged.
        /// </summary>
        private void UpdateTypeOperandXRefLocation(UpdateCallForCREFData updateCallForCREFData)
        {
            var crossREfLocation = updateCallForCREFData?.NewCallPart?.CodeBlock?.TryGetNewLocation();

            var crossRefLocationOfCreatedInstanceCall = IdentInfo.GetXRefLocationFromIdent(updateCallForCREFData?.NewCallPart?.CodeBlock?.Ident, this.Net?.CompileUnit?.RefID ?? 0, updateCallForCREFData?.NewCallPart?.UId ?? 0);

            if (crossREfLocation.HasValue && crossRefLocationOfCreatedInstanceCall.HasValue &&
                !XRefLocationCompareHelper.HaveSameContent(crossREfLocation.Value, crossRefLocationOfCreatedInstanceCall.Value))
            {
                updateCallForCREFData?.NewCallPart?.CodeBlock?.Ident?.UpdateLocation(crossREfLocation.Value);
            }
        }

        /// <summary>
        /// Returns true only when the new interface's block type equals the type operand's block
        /// type and the operand object fits that type: FC and SFC need an IFCBlock, FB and SFB need
        /// an IFBBlock. Any other block type or a null input gives false. Example: an interface of
        /// type FB with an IFCBlock operand gives false and the update is refused.
        /// </summary>
        private static bool CheckIfNewBlockInterfaceAndTypeOperandBlockTypeMatch(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            bool checkOk = false;

            if (updateCallForCREFData.NewBlockInterfaceInfo != null && updateCallForCREFData.TypeOperand != null)
            {
                // Check block type of newBlockInterfaceInfo and typeOperand
                if (updateCallForCREFData.NewBlockInterfaceInfo.BlockType == updateCallForCREFData.TypeOperand.BlockType)
                {
                    switch (updateCallForCREFData.TypeOperand.BlockType)
                    {
                        case BlockClass.FC:
                        case BlockClass.SFC:
                            if (updateCallForCREFData.TypeOperand is IFCBlock)
                            {
                                checkOk = true;
                            }
                            break;

                        case BlockClass.FB:
                        case BlockClass.SFB:
                            if (updateCallForCREFData.TypeOperand is IFBBlock)
                            {
                                checkOk = true;
                            }
                            break;
                    }
                }
            }

            return checkOk;
        }

        /// <summary>
        /// Only calls whose old callee is an FB, FC, SFB or SFC are handled; UpdateCallForCREF
        /// returns null for every other type.
        /// </summary>
        private static bool CheckForHandledCalleeType(UpdateCallForCREFData updateCallForCREFData)
        {
            BlockClass oldBlockType = updateCallForCREFData.OldBlockType;
            var result = oldBlockType == BlockClass.FB ||
                   oldBlockType == BlockClass.FC ||
                   oldBlockType == BlockClass.SFB ||
                   oldBlockType == BlockClass.SFC;
            return result;
        }

        /// <summary>
        /// Applies the decisions stored in ParameterRelationList. It first hands over the part
        /// comment, deletes or opens the old parameter connections as flagged and moves kept
        /// parameter wires to the new pins. It then moves the EN, ENO and bad-in wires and finishes
        /// with the post-steps listed below, whose order matters.
        /// </summary>
        private bool DoUpdateCallForCREF(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            bool operandIsInvalid = true;

            IFLDNetUpdateCallPart oldCallPart = updateCallForCREFData.OldCallPart;
            IFLDNetUpdateCallPart newCallPart = updateCallForCREFData.NewCallPart;

            // copy IsCommented information from op to np
            newCallPart.CommentId = (oldCallPart.CommentId);
            oldCallPart.CommentId = (0);

            // Deletions and openings run before rewiring; a relation is in at most one of these
            // groups unless a later check switched it from update to open.
            foreach (var relation in updateCallForCREFData.ParameterRelationList.Where(a => a.KindDeleteConnected))
            {
                relation?.OldConnection?.DeleteBranch();
            }

            foreach (var relation in updateCallForCREFData.ParameterRelationList.Where(a => a.KindOpenConnection))
            {
                relation?.OldConnection?.OpenBranch();
            }

            // For each kept parameter the slot of the old connection in its wire is replaced by
            // the new part's pin, so the wire keeps its element order; the old connection is then
            // detached from the wire.
            foreach (var relation in updateCallForCREFData.ParameterRelationList.Where(a => a.KindUpdateConnection))
            {
                IFLDNetUpdatePartConnection oldConnection = relation.OldConnection;
                IFLDNetUpdateWire oldWire = oldConnection?.Wire;

                if (oldWire != null)
                {
                    IFLDNetUpdatePartConnection newConnection = relation.NewConnection;

                    // Example: if the old connection is element 1 of a three-element wire, the new
                    // pin becomes element 1 of that same wire.
                    int index = oldWire.AccessHelper.IndexOf(oldConnection);

                    oldWire.WireBuilder.UpdateConnection(index, newCallPart, newConnection.UId);
                    oldConnection.Wire = null;

                    if (oldConnection != null && newConnection != null)
                     // negated-Attribut and IsCommented information from oc to nc
                    {
                        // Negation and comment id move from the old pin to the new one, and the
                        // old comment id is cleared.
                        newConnection.Negated = oldConnection.Negated;
                        newConnection.CommentId = oldConnection.CommentId;
                        oldConnection.CommentId = (0);
                    }
                }
            }

            // Operand types of constants on the new part are updated after its parameters have
            // been rewired.
            if (UpdateOperandTypeOfConstants(newCallPart))
            {
                operandIsInvalid = true;
            }

            IFLDPartConnectionInternalUId enableInId;

            // The EN wire is moved with the same slot replacement as parameters; the new pin keeps
            // the EN pin id, so the new connection is found at the same index in the wire.
            enableInId = PinID.Get(PinNames.EN);
            IFLDNetUpdateWire enWire;

            if (oldCallPart.AccessHelper.TryGetWire(enableInId, out enWire) && enWire != null)
            {
                var conn = oldCallPart.AccessHelper.GetConnection(enableInId);
                var index = enWire.AccessHelper.IndexOf(conn);
                enWire.WireBuilder.UpdateConnection(index, newCallPart, enableInId);
                conn.Wire = null;

                // After the connection is updated, newCallPart's connection as the same UId as the old connection
                var newConnection = enWire.AccessHelper.GetConnection(index);
                if (conn is IFLDNetUpdatePartConnection && newConnection is IFLDNetUpdatePartConnection)
                {
                    (newConnection as IFLDNetUpdatePartConnection).Negated = (conn as IFLDNetUpdatePartConnection).Negated;
                    (newConnection as IFLDNetUpdatePartConnection).Visible = (conn as IFLDNetUpdatePartConnection).Visible;
                    (newConnection as IFLDNetUpdatePartConnection).CommentId = (conn as IFLDNetUpdatePartConnection).CommentId;
                    (conn as IFLDNetUpdatePartConnection).CommentId = 0;
                }
            }

            // The variable enableInId is reused as the pin id for ENO here and for the bad-in pin
            // below.
            enableInId = PinID.Get(PinNames.EnableOut);
            IFLDNetUpdateWire enableOutWire;
            // The return value of TryGetWire is not used; the null test on the wire decides
            // whether the ENO wire is moved.
            oldCallPart.AccessHelper.TryGetWire(enableInId, out enableOutWire);

            if (enableOutWire != null)
            {
                var conn = oldCallPart.AccessHelper.GetConnection(enableInId);
                var index = enableOutWire.AccessHelper.IndexOf(conn);
                enableOutWire.WireBuilder.UpdateConnection(index, newCallPart, enableInId);
                conn.Wire = null;

                // After the connection is updated, newCallPart's connection as the same UId as the old connection
                var newConnection = enableOutWire.AccessHelper.GetConnection(index);
                if (conn is IFLDNetUpdatePartConnection && newConnection is IFLDNetUpdatePartConnection)
                {
                    (newConnection as IFLDNetUpdatePartConnection).Negated = (conn as IFLDNetUpdatePartConnection).Negated;
                    (newConnection as IFLDNetUpdatePartConnection).Visible = (conn as IFLDNetUpdatePartConnection).Visible;
                    (newConnection as IFLDNetUpdatePartConnection).CommentId = (conn as IFLDNetUpdatePartConnection).CommentId;
                    (conn as IFLDNetUpdatePartConnection).CommentId = 0;
                }
            }

            // The bad-in wire is moved in the same way, but without copying pin attributes.
            enableInId = PinID.Get(PinNames.BadIn);
            IFLDNetUpdateWire badWire;
            oldCallPart.AccessHelper.TryGetWire(enableInId, out badWire);

            if (badWire != null)
            {
                // Unlike EN and ENO, the negation, visibility and comment of the old connection
                // are not copied here.
                var conn = oldCallPart.AccessHelper.GetConnection(enableInId);
                var index = badWire.AccessHelper.IndexOf(conn);
                badWire.WireBuilder.UpdateConnection(index, newCallPart, enableInId);
                conn.Wire = null;
            }

            // Post-steps: single contacts are removed, wires of parameters whose section changed
            // are reordered, the data block reference is fitted to the callee type, unconnected
            // pins get wires, DisableENO is copied, and predefined values are set last on the
            // wires that now exist.
            RemoveSingleContact(updateCallForCREFData);

            UpdateConnectionOrderInParameterWire(updateCallForCREFData);

            AdaptCREFToCalleeBlockType(updateCallForCREFData);

            HandleMissingWiresAndReferences(updateCallForCREFData);

            MoveDisabledENO(oldCallPart, newCallPart);

            AddPredefinedValue(updateCallForCREFData);

            return operandIsInvalid;
        }

        /// <summary>
        /// Calls RemoveSingleContactFromParameter on the new connection of each relation flagged
        /// KindRemoveSingleContact; the deleted-parameter check sets that flag when a parameter
        /// changed section and its old connection had only one contact.
        /// </summary>
        private void RemoveSingleContact(UpdateCallForCREFData updateCallForCREFData)
        {
            foreach (ParameterRelation paraRel in updateCallForCREFData?.ParameterRelationList?.Where(a => a.KindRemoveSingleContact))
            {
                paraRel?.NewConnection?.RemoveSingleContactFromParameter();
            }
        }

        /// <summary>
        /// Fits the data block reference to the callee: FC and SFC calls have no instance, so an
        /// existing data block reference is deleted and cleared; FB and SFB calls need one, so an
        /// empty reference is appended when missing. The exceptions guard block types that the
        /// early CheckForHandledCalleeType in UpdateCallForCREF already rules out.
        /// </summary>
        private void AdaptCREFToCalleeBlockType(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            IFLDNetUpdateCallPart newCallPart = updateCallForCREFData.NewCallPart;
            if (newCallPart != null)
            {
                // Only those blocktypes have been handled by CheckForHandledCalleeType
                if (!CheckForHandledCalleeType(updateCallForCREFData))
                {
                    throw new InvalidOperationException("CREF call updates for unhandled callee blocktypes should never end up here.");
                }

                if (newCallPart.BlockIfIsFcOrSFc())
                {
                    if (newCallPart.DataBlock != null)
                    {
                        newCallPart.DataBlock.ReferenceBuilder.Delete();
                        newCallPart.DataBlock = null;
                    }
                }
                else if (newCallPart.BlockIfIsFbOrSFb())
                {
                    if (newCallPart.DataBlock == null)
                    {
                        newCallPart.DataBlock = this.Net.NetBuilder.CreateReference(null, BuilderHelper.ElementAddMode.Append);
                    }
                }
                else
                {
                    throw new InvalidOperationException("Unhandled BlockType");
                }
            }
        }

        /// <summary>
        /// Walks the old parameters by number and builds a relation for each. A parameter mapped to
        /// a new one with the same section is flagged for update. If the section changed, a short
        /// wire with a reference is updated with its flow reordered, a single contact is also
        /// removed, and a long wire counts as deleted. Unmapped or deleted parameters take the
        /// action chosen from Force, DeleteActualValues and AutoDelete; any other action fails the
        /// check.
        /// </summary>
        private bool CheckIfDeletedParametersCanBeTakenCareOf(UpdateCallForCREFData updateCallForCREFData)
        {
            bool checkOk = true;

            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            bool force = updateCallForCREFData.Configuration.Force;
            bool autoDelete = updateCallForCREFData.Configuration.AutoDelete;
            bool deleteActualValues = updateCallForCREFData.Configuration.DeleteActualValues;

            IList<ParameterRelation> paramRelationList = updateCallForCREFData.ParameterRelationList;

            // If the old interface or its parameter list is null, the lifted comparison with null
            // is false, the loop does not run and the check passes. The loop also stops at the
            // first parameter that fails.
            for (int i = 1; i <= updateCallForCREFData.OldBlockInterfaceInfo?.BlockParameterInfos?.Count && checkOk; i++)
            {
                // Example: old parameters A, B, C and new parameters A, C: B maps to -1 and is
                // deleted or opened by configuration, while C maps from number 3 to index 1 and is
                // flagged for update.
                ParameterRelation paramRelation = GetNewParameterRelation(updateCallForCREFData, i);

                bool treatAsDeleted = false;

                if (paramRelation.NewParaIndex != (-1))
                {
                    if (paramRelation.OldBlockParameterInfo != null && paramRelation.NewBlockParameterInfo != null)
                    {
                        if (paramRelation.OldBlockParameterInfo.Section != paramRelation.NewBlockParameterInfo.Section)
                        {
                            // The wire state of the old connection decides whether a section
                            // change can be handled in place.
                            var state = paramRelation.OldConnection.GetConnectionState();

                            if (state.IsConnectedToShortWireAndReference())
                            {
                                paramRelation.KindUpdateInformationFlowInWire = true;
                            }
                            else if (state == ConnectionState.OnlyOneContact)
                            {
                                paramRelation.KindUpdateInformationFlowInWire = true;
                                paramRelation.KindRemoveSingleContact = true;
                            }
                            else // long Wire
                            {
                                treatAsDeleted = true;
                            }
                        }
                    }
                }

                if ((paramRelation.NewParaIndex == -1) || treatAsDeleted)
                {
                    // Delete and Open set the matching flag for DoUpdateCallForCREF; every other
                    // returned action fails the whole check.
                    switch (GetActionForDeletedParameter(paramRelation.OldConnection, force, deleteActualValues, autoDelete))
                    {
                        case DeletedParameterAction.Delete:
                            paramRelation.KindDeleteConnected = true;
                            break;

                        case DeletedParameterAction.Open:
                            paramRelation.KindOpenConnection = true;
                            break;

                        default:
                            checkOk = false;
                            break;
                    }
                }
                else
                {
                    paramRelation.KindUpdateConnection = true;
                }

                // A relation is added only while the check holds, so after a failure the list
                // lacks the failing parameter and the update is abandoned.
                if (checkOk)
                {
                    paramRelationList.Add(paramRelation);
                }
            }

            return checkOk;
        }

        /// <summary>
        /// Builds the relation for one 1-based old parameter number. The mapping list is read at
        /// number minus one and gives a 0-based new index, or -1 when there is no match; the new
        /// pin is then looked up by index plus one. Example: old number 3 mapped to index 1 gives
        /// new pin 2, NewParaNum 2 and NewParaIndex 1. Parameter infos are read only within list
        /// bounds and stay null otherwise, and connections stay null when TryGetConnection finds no
        /// pin.
        /// </summary>
        private static ParameterRelation GetNewParameterRelation(UpdateCallForCREFData updateCallForCREFData,
            int oldParameterNumber)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            IFLDNetUpdateCallPart oldCallPart = updateCallForCREFData.OldCallPart;
            IBlockInterfaceInfoInternal oldBlockInterfaceInfo = updateCallForCREFData.OldBlockInterfaceInfo;
            IBlockInterfaceInfoInternal newBlockInterfaceInfo = updateCallForCREFData.NewBlockInterfaceInfo;
            IList<NewParaNumRelation> oldParameterNumToNewParameterNum = updateCallForCREFData.OldParameterNumToNewParameterNum;

            IFLDNetUpdatePartConnection oldParamPartConnection;
            oldCallPart.AccessHelper.TryGetConnection(PinNames.Parameter, oldParameterNumber, out oldParamPartConnection);

            // Precondition: OldParameterNumToNewParameterNum must be set and hold an entry for
            // every old parameter number up to this one.
            int newParaIndex = oldParameterNumToNewParameterNum[oldParameterNumber - 1].NewParaIndex;

            IFLDNetUpdatePartConnection newParamPartConnection = null;

            if (newParaIndex >= 0)
            {
                updateCallForCREFData.NewCallPart.AccessHelper.TryGetConnection(PinNames.Parameter, newParaIndex + 1, out newParamPartConnection);
            }

            IBlockParameterInfo oldBlockParameterInfo = null;
            if (oldParameterNumber > 0 && oldBlockInterfaceInfo.BlockParameterInfos.Count() > oldParameterNumber - 1)
            {
                oldBlockParameterInfo = oldBlockInterfaceInfo.BlockParameterInfos[oldParameterNumber - 1];
            }

            IBlockParameterInfo newBlockParameterInfo = null;
            if (newParaIndex >= 0 && newBlockInterfaceInfo.BlockParameterInfos.Count() > newParaIndex)
            {
                newBlockParameterInfo = newBlockInterfaceInfo.BlockParameterInfos[newParaIndex];
            }

            var paramRelation = new ParameterRelation()
            {
                OldParaNum = oldParameterNumber,
                NewParaNum = (newParaIndex >= 0) ? newParaIndex + 1 : -1,
                NewParaIndex = newParaIndex,
                OldConnection = oldParamPartConnection,
                NewConnection = newParamPartConnection,
                OldBlockParameterInfo = oldBlockParameterInfo,
                NewBlockParameterInfo = newBlockParameterInfo
            };
            return paramRelation;
        }

        /// <summary>
        /// For each kept parameter, inspects what the old connection's wire ends in. An element
        /// feed is accepted only if the new parameter is BOOL, an operand reference only if
        /// CheckOperand accepts it for the new pin, and anything else if CanUpdateConnection allows
        /// it. A rejected parameter fails the whole check unless Force is set; under Force a
        /// rejected element feed is switched to open, while a rejected operand keeps its update
        /// flag. The whole check runs inside the parser registration scope.
        /// </summary>
        private bool CheckIfChangedOperandSoftwareTypeCanBeTakenCareOf(UpdateCallForCREFData updateCallForCREFData)
        {
            using (this.Net.SyntaxCheckAndParserContainer.Register())
            {
                bool checkOk = true;

                if (updateCallForCREFData == null)
                {
                    throw new ArgumentNullException("updateCallForCREFData");
                }

                bool force = updateCallForCREFData.Configuration.Force;
                var newCallPart = updateCallForCREFData.NewCallPart;

                foreach (var relation in updateCallForCREFData.ParameterRelationList.Where(a => a.KindUpdateConnection))
                {
                    var newStateConnection = relation.OldConnection?.GetEndOfWire();
                    var reference = newStateConnection as IFLDNetUpdateReference;
                    var intermediate = false;

                    if (IsConnectionPreConnected(newStateConnection))
                    {
                        // Example: an element feeding a parameter whose new type is INT is
                        // rejected, while the same feed on a BOOL parameter is accepted.
                        if (relation.NewBlockParameterInfo.Type.TypeClass == TypeClass.BOOL)
                        {
                            intermediate = true;
                        }
                    }
                    else if (reference?.Ident != null)
                        // <variable>, <arrayVariable> or < structureVariable>
                    {
                        if (relation.NewConnection != null)
                        {
                            intermediate = this.Net.CheckOperand(reference, newCallPart, relation.NewConnection.Pin, relation.NewConnection.UId);
                        }
                    }
                    else if (CanUpdateConnection(newStateConnection))
                    {
                        intermediate = true;
                    }

                    // The first rejection without Force ends the loop, so relations after it are
                    // not examined.
                    if (!intermediate)
                    {
                        intermediate = force;
                        if (intermediate)
                        {
                            if (IsConnectionPreConnected(newStateConnection))
                            {
                                relation.KindOpenConnection = true;
                                relation.KindUpdateConnection = false;
                            }
                        }
                        else
                        {
                            checkOk = false;
                            break;
                        }
                    }
                }

                return checkOk;
            }
        }

        /// <summary>
        /// Finds kept parameters whose number changed and whose wire does not end in a reference,
        /// in list order, which follows the old parameter numbers. Every such relation whose new
        /// number is lower than the previous one's is opened under Force, and without Force the
        /// check fails.
        /// </summary>
        private bool CheckIfPositionChangeCanBeTakenCareOf(UpdateCallForCREFData updateCallForCREFData)
        {
            bool checkOk = true;

            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            bool force = updateCallForCREFData.Configuration.Force;

            IList<ParameterRelation> paramRelList = new List<ParameterRelation>();

            // Example: qualifying relations with new numbers 2, 5, 3: at i = 2, 3 is lower than 5,
            // so that relation is opened or the check fails; at i = 1, 5 is not lower than 2 and
            // nothing changes.
            foreach (var relation in updateCallForCREFData.ParameterRelationList.Where(a => a.KindUpdateConnection))
            {
                if (relation.OldParaNum != relation.NewParaNum)
                {
                    if (!(relation.OldConnection?.GetEndOfWire() is IFLDNetUpdateReference))
                    {
                        paramRelList.Add(relation);
                    }
                }
            }

            // Walks pairs from the end, down to the pair of index 0 and index 1.
            // When a relation's new number is lower than its predecessor's, it counts as
            // a reordering: it is opened under Force, and otherwise the whole update is refused.
            for (var i = paramRelList.Count - 1; i > 0; i--)
            {
                ParameterRelation paramRelation = paramRelList[i];

                if (paramRelation.NewParaNum < paramRelList[i - 1].NewParaNum)
                {
                    if (force)
                    {
                        paramRelation.KindOpenConnection = true;
                        paramRelation.KindUpdateConnection = false;
                    }
                    else
                    {
                        checkOk = false;
                        break;
                    }
                }
            }

            return checkOk;
        }

        /// <summary>
        /// For relations whose parameter changed section, moves the new pin within its wire and
        /// adjusts the access kind of the wire's first reference. Output pins move to index 0 and
        /// get Write; Input pins move to the last index and get Read; InOut pins move to the last
        /// index and get Assignment. Any other section, or a missing new parameter info, leaves
        /// both untouched.
        /// </summary>
        private void UpdateConnectionOrderInParameterWire(UpdateCallForCREFData updateCallForCREFData)
        {
            if (updateCallForCREFData == null)
            {
                throw new ArgumentNullException("updateCallForCREFData");
            }

            foreach (var relation in updateCallForCREFData.ParameterRelationList.Where(a => a.KindUpdateInformationFlowInWire))
            {
                Section? dataDirection = null;
                CrossRefAccessKind? newAccessKind = null;
                bool? front = null;

                if (relation.NewBlockParameterInfo != null)
                {
                    dataDirection = relation.NewBlockParameterInfo.Section;
                }

                // Example: a parameter that changed from Input to Output has its pin moved to the
                // front of the wire and its reference location changed from Read to Write.
                if (dataDirection != null)
                {
                    switch (dataDirection)
                    {
                        case Section.Input:
                            newAccessKind = CrossRefAccessKind.Read;
                            front = false;
                            break;

                        case Section.Output:
                            newAccessKind = CrossRefAccessKind.Write;
                            front = true;
                            break;

                        case Section.InOut:
                            newAccessKind = CrossRefAccessKind.Assignment;
                            front = false;
                            break;
                    }
                }

                if (front != null)
                {
                    IFLDNetUpdatePartConnection connection = relation.NewConnection;
                    if (connection != null)
                    {
                        IFLDNetUpdateWire wire = connection.Wire;

                        if ((bool)front)
                        {
                            wire.WireBuilder.MoveElementToIndex(0, connection);
                        }
                        else
                        {
                            wire.WireBuilder.MoveElementToIndex(wire.AccessHelper.ConnectionCount - 1, connection);
                        }
                    }
                }

                // The location is rewritten only when the ident has a location for this reference
                // and its access kind differs; all other fields are copied unchanged.
                if (newAccessKind != null)
                {
                    IFLDNetUpdateReference reference = relation.NewConnection?.Wire?.AccessHelper?.GetReferences()?.FirstOrDefault();

                    IIdent ident = reference?.Ident;
                    if (ident != null)
                    {
                        CrossRefLocation? oldLocation = IdentInfo.GetXRefLocationFromIdent(ident, this.Net.AccessHelper.CompileUnitRefID, reference.UId);
                        if (oldLocation.HasValue)
                        {
                            if (oldLocation.Value.AccessKind != newAccessKind.Value)
                            {
                                CrossRefLocation newLocation = new CrossRefLocation(
                                    newAccessKind.Value, oldLocation.Value.LineNo, oldLocation.Value.Name, oldLocation.Value.NetId, oldLocation.Value.OperationId, oldLocation.Value.UId, oldLocation.Value.Hidden);
                                ident.UpdateLocation(newLocation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies only a set DisableENO flag; a cleared flag on the old part leaves the new part's
        /// value as it is.
        /// </summary>
        private static void MoveDisabledENO(IFLDNetUpdatePart part, IFLDNetUpdateCallPart newCallPart)
        {
            if (part.DisableENO)
            {
                newCallPart.DisableENO = part.DisableENO;
            }
        }

        /// <summary>
        /// Returns whether the DisableENO attribute was updated under the given mode; UpdateCall
        /// passes Check with UpdateTemplateValue, while GetCallUpdateType passes Check only.
        /// </summary>
        private bool UpdateAttributes(IFLDNetUpdatePart part, TemplateParameterUpdateMode updateMode)
        {
            bool updated = false;
            if (UpdateAttributeDisabledENO(part, updateMode))
            {
                updated = true;
            }

            return updated;
        }

        /// <summary>
        /// True only for call parts that are not instruction parts; every other part is passed
        /// through unchanged by UpdateCall and yields NONE from GetCallUpdateType.
        /// </summary>
        private bool PartIsCREF(IFLDNetUpdatePart part)
        {
            bool partIsCREF = false;
            var lrefPart = part as IFLDInstructionPart;
            var callPart = part as IFLDNetUpdateCallPart;
            if (lrefPart == null && callPart != null)
            {
                partIsCREF = true;
            }
            return partIsCREF;
        }

        /// <summary>
        /// Updates a call
        /// </summary>
        /// <param name="part">The part to update</param>
        /// <param name="configuration">The configuration for the update</param>
        /// <param name="replacedCall">An out parameter that tells if the call is deleted and replace with a new one</param>
        /// <returns>The updated part. May be the same as the <paramref name="part"/> if there is nothing to update. Null if the update failed.</returns>
        protected override IFLDNetUpdatePart UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            // Defaults mean "nothing done": the part itself, no replacement and
            // UpdateNotInstanceDB changes needed.
            var updatedPart = part;
            replacedCall = false;
            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;

            // Other parts, or a configuration that does not ask to process call updates, return
            // the input part with the defaults.
            if (PartIsCREF(part) && configuration.ProcessCallUpdateRequest)
            {
                UpdateDatablockResult instanceDBCallPartUpdateResult;
                bool callPartReplaced;
                updatedPart = UpdateCallForCREF(part, configuration, out callPartReplaced, out instanceDBCallPartUpdateResult);

                // The instance update runs on the new part after a replacement, and on the old
                // part when UpdateCallForCREF returned null.
                var updatedOrOldCallPart = updatedPart ?? part;
                // This overwrites the out value from UpdateCallForCREF, which is always
                // UpdateNotNecessary.
                instanceDBCallPartUpdateResult = UpdateInstanceDBForCREF(updatedOrOldCallPart, configuration, callPartReplaced);

                if (UpdateAttributes(updatedPart, new TemplateParameterUpdateMode()
                {
                    Check = true,
                    UpdateTemplateValue = true,
                }))
                {
                    replacedCall = true;
                }

                bool attributesCauseCallReplacement;
                UpdateDatablockResult attributesInstanceDBUpdateResult;
                // The base class update runs last on the updated part; replacedCall then merges
                // the call replacement with the base result, and the two instance DB results are
                // merged.
                updatedPart = base.UpdateCall(updatedPart, configuration, out attributesCauseCallReplacement, out attributesInstanceDBUpdateResult);
                replacedCall = callPartReplaced || attributesCauseCallReplacement;
                instanceDBUpdateResult = FldNetUpdate.CombineUpdateDatablockResult(instanceDBCallPartUpdateResult, attributesInstanceDBUpdateResult);
            }

            return updatedPart;
        }

        /// <summary>
        /// Delegates to the shared rule that decides whether the interface ident requires a call
        /// update.
        /// </summary>
        private bool BlockInterfaceInfoIdentNeedsUpdate(IBlockInterfaceInfo blockInterfaceInfo)
        {
            return IdentRequiresCallUpdate.BlockInterfaceInfoIdentNeedsUpdate(blockInterfaceInfo);
        }

        /// <summary>
        /// Combines flags without changing the call. MODIFIED is set when the interface ident needs
        /// an update, when the template parameter check reports a change, or when the symbol
        /// cross-reference check reports one. MAYBEINSTANCE is added only when MODIFIED is not yet
        /// set and the instance data block is out of date. Parts that are not such call parts give
        /// NONE.
        /// </summary>
        private CallUpdateType GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration)
        {
            CallUpdateType callUpdateType = CallUpdateType.NONE;

            if (PartIsCREF(part))
            {
                var blockInterfaceInfo = ((IFLDNetUpdateCallPart)part).BlockIF;

                // Check if COMMON block interface ident state needs an update.
                if (blockInterfaceInfo != null)
                {
                    if (BlockInterfaceInfoIdentNeedsUpdate(blockInterfaceInfo))
                    {
                        callUpdateType |= CallUpdateType.MODIFIED;
                    }
                }

                // Check if instance data block ident state needs an update
                if ((callUpdateType & CallUpdateType.MODIFIED) == 0)
                {
                    IFLDNetUpdateCallPart callPart = (IFLDNetUpdateCallPart)part;
                    if (callPart.DataBlock != null && callPart.CodeBlock != null && callPart.BlockIF != null)
                    {
                        if (IdentInfo.DataBlockNeedsUpdate(callPart.CodeBlock.Ident as IFBBlock, callPart.BlockIF, callPart.DataBlock.Ident as IDBBlock))
                        {
                            callUpdateType |= CallUpdateType.MAYBEINSTANCE;
                        }
                    }
                }

                // Check if template parameters need an update
                if (UpdateAttributes(part, new TemplateParameterUpdateMode()
                {
                    Check = true,
                }))
                {
                    callUpdateType |= CallUpdateType.MODIFIED;
                }

                // Check if symbol xref counter needs to be updated
                if (UpdateSymbolXRefs(part, true))
                {
                    callUpdateType |= CallUpdateType.MODIFIED;
                }
            }

            return callUpdateType;
        }

        /// <summary>
        /// Uses the same symbol cross-reference helper as GetCallUpdateType, but passes false as
        /// the second argument; other parts give false.
        /// </summary>
        private bool UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part)
        {
            var updated = false;
            if (PartIsCREF(part))
            {
                updated = UpdateSymbolXRefs(part, false);
            }
            return updated;
        }

        /// <summary>
        /// Picks the configuration meant for this kind of call from the container.
        /// </summary>
        protected override ICallUpdateConfiguration GetCallUpdateConfiguration(ICallUpdateConfigurationContainer container)
        {
            return GetCallUpdateConfiguration(ConfigurationConsumer.CREF, container);
        }

        /// <summary>
        /// Resolves the configuration from the container and runs UpdateCall.
        /// </summary>
        IFLDNetUpdatePart IFLDPartUpdater.UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer configurationContainer,
            out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            return UpdateCall(part, GetCallUpdateConfiguration(configurationContainer), out replacedCall, out instanceDBUpdateResult);
        }

        /// <summary>
        /// Resolves the configuration from the container and forwards it, although
        /// GetCallUpdateType does not read it.
        /// </summary>
        CallUpdateType IFLDPartUpdater.GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer configurationContainer)
        {
            return GetCallUpdateType(part, GetCallUpdateConfiguration(configurationContainer));
        }

        /// <summary>
        /// No instruction instances are collected for this part kind.
        /// </summary>
        void IFLDPartUpdater.CollectInstructionInstancesToUpdate(IFLDNetUpdatePart part, IUpdateAllCallsStructure updateAllCallsStructure) {}

        /// <summary>
        /// Runs the instance update with a configuration that only enables UpdateInstanceDB and
        /// reports no replacement. It therefore acts only when DataBlockNeedsUpdate says so, and
        /// returns true only for UpdateDone.
        /// </summary>
        bool IFLDPartUpdater.InstanceUpdate(IFLDNetUpdatePart part)
        {
            var result = UpdateDatablockResult.UpdateNotNecessary;
            if (PartIsCREF(part))
            {
                result = UpdateInstanceDBForCREF(part, new CallUpdateConfiguration.Impl.CallUpdateConfiguration()
                {
                    UpdateInstanceDB = true
                }, false);
            }

            return result == UpdateDatablockResult.UpdateDone;
        }

        bool IFLDPartUpdater.UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part)
        {
            return UpdateGetSymbolPathAccesKind(part);
        }

        /// <summary>
        /// Updates the interface reference first and the code block only if that succeeded; for an
        /// FC or SFC interface the data block is then deleted, again only after earlier success.
        /// Routing is reset even when the part is not a call part, in which case the result is
        /// false.
        /// </summary>
        bool IFldCallPartUpdater.UpdateCodeBlockAndBlockInterfaceReference(IFLDNetUpdatePart part, ICallPartIdentInfo callPartIdentInfo)
        {
            bool result = false;

            if (part is IFLDNetUpdateCallPart callPart)
            {
                result = callPart.UpdateBlockInterface(callPartIdentInfo.BlockInterfaceInfo);
                result = result && callPart.UpdateCodeBlock(callPartIdentInfo.TypeOperand);

                if (IsNewBlockInterfaceTypeFC(callPartIdentInfo))
                {
                    result = result && callPart.DeleteDataBlock();
                }
            }

            this.Net.Routed = false;
            return result;
        }

        /// <summary>
        /// True for FC and SFC interfaces; false when the interface is not an
        /// IBlockInterfaceInfoInternal or has any other block type.
        /// </summary>
        private bool IsNewBlockInterfaceTypeFC(ICallPartIdentInfo callPartIdentInfo)
        {
            var blockInterfaceInternal = callPartIdentInfo.BlockInterfaceInfo as IBlockInterfaceInfoInternal;
            return blockInterfaceInternal != null &&
                (blockInterfaceInternal.BlockType == BlockClass.FC || blockInterfaceInternal.BlockType == BlockClass.SFC);
        }
    }
}
