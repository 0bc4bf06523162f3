/*
 * Updates call and instruction parts in an FLD network and keeps their cross references current,
 * working through the network held by the base class as Net. UpdateCall first repairs the actual
 * parameters of alarm pins, then refreshes access kinds with UpdateSymbolXRefs, so that references
 * created during alarm handling get their access kinds updated too. Alarm handling makes sure each
 * alarm pin has a wire and a reference, removes the stale location from the old ident, creates an
 * alarm ident through Net.IdentManager and shows the reference and wire in both code and drawing
 * layers. The remaining helpers choose what happens to actual parameters whose formal parameter
 * was removed.
 */
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.PartUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate
{
    /// <summary>
    ///     用于CREF和LREF更新的基类。
    /// </summary>
    internal abstract class CREFAndLREFUpdateBase : PartUpdateBase
    {
        /// <summary>
        ///     使用指定的FLD网络更新类实例化CREFAndLREFUpdateBase的新实例。
        /// </summary>
        /// <param name="net">要更新的FLD网络。</param>
        protected CREFAndLREFUpdateBase(IFLDNetUpdateNet net) : base(net)
        {
        }

        #region Helper

        /// <summary>
        ///     更新指定调用部件中常量的操作数类型。
        /// </summary>
        /// <param name="newCallPart"> 具有新引脚类型的调用部件。</param>
        /// <returns>如果已设置常量的操作数类型，则为true。</returns>
        protected bool UpdateOperandTypeOfConstants(IFLDNetUpdateCallPart newCallPart)
        {
            // Stays false for a null part; otherwise the part reports through the out argument
            // whether any constant's operand type was set, given the net's
            // UpdateOperandTypeOfConstants member.
            var retVal = false;
            if (newCallPart != null)
            {
                newCallPart.UpdateOperandTypeOfConstants(Net.UpdateOperandTypeOfConstants, out retVal);
            }

            return retVal;
        }

        #endregion

        #region AlarmUpdate

        /// <summary>
        ///     验证并处理指定调用部件的报警引脚。
        /// </summary>
        /// <param name="part"> 调用部件。</param>
        /// <param name="changedAlarmPin"> 一个out参数，指示是否被更改。</param>
        private void HandleAlarmPins(IFLDNetUpdateCallPart part, out bool changedAlarmPin)
        {
            // The result stays false unless the data block ident is an IDBBlock and the part has
            // either block parameter infos or an instruction.
            changedAlarmPin = false;
            if (part?.DataBlock?.Ident is IDBBlock &&
                ((part.BlockIF != null && part.BlockIF.BlockParameterInfos != null) ||
                 (part is IFLDNetUpdateInstructionPart && ((IFLDNetUpdateInstructionPart) part).Instruction != null)))
            {
                foreach (var con in part.AccessHelper.GetConnections().Where
                    (con => { return IsAlarmConnection(con); }))
                {
                    // A non-short-circuit OR, so HandleAlarmPin runs for every alarm connection,
                    // and one changed pin is enough to make the result true.
                    changedAlarmPin |= HandleAlarmPin(con);
                }
            }
        }

        /// <summary>
        /// 如果给定的连接是“Alarm...”连接，则处理调用部件的报警pin更新。
        /// </summary>
        /// <param name="con">尝试更新的连接信息。</param>
        /// <returns>如果进行了更改，则返回true。</returns>
        /// <exception cref="Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.NetUpdateException"> 如果出现长线，则当前不支持Alarm...连接。</exception>
        private bool HandleAlarmPin(IFLDNetUpdatePartConnection con)
        {
            // The first reference on the wire is the actual parameter; it is reworked only when it
            // has no ident or holds an invalid alarm ident, so any other existing ident is left as
            // it is.
            var retVal = false;
            var afterPosition = con.Wire?.AccessHelper?.GetReferences().FirstOrDefault();
            var ident = afterPosition?.Ident;
            if (ident == null || (ident is IAlarm && !ident.IsValid()))
            {
                // The name comes from the pin, not the wire, so reading it before the wire may be
                // replaced is fine.
                var parameterName = GetParameterNameFromConnection(con);
                if (CreateParameterReferenceWhenRequired(con))
                {
                    retVal = true;
                    // The reference is read again because the old wire may have been deleted and a
                    // new wire and reference created.
                    afterPosition = con.Wire?.AccessHelper?.GetReferences().FirstOrDefault();
                }

                // Without a parameter name no ident is created, but the result can still be true
                // if a reference was just created.
                if (!string.IsNullOrWhiteSpace(parameterName))
                {
                    // Reuses a pending new location if there is one; otherwise builds a Written
                    // location in the net's compile unit, keyed by the reference UId.
                    var oldCrossReferenceLocation = afterPosition.TryGetNewLocation() ?? new CrossRefLocation
                        {
                            AccessKind = CrossRefAccessKind.Written, NetId =  Net.AccessHelper.CompileUnitRefID,
                            UId = afterPosition.UId
                        };
                    if (ident != null)
                    {
                        // The old ident drops this location so it no longer lists the reference
                        // once the new alarm ident is registered at the same place.
                        ident.DeleteLocation(oldCrossReferenceLocation.NetId, oldCrossReferenceLocation.UId);
                        ident = null;
                    }

                    // HandleAlarmPins only reaches here for parts whose data block ident was
                    // checked to be an IDBBlock.
                    var idbBlock =
                        ((IFLDNetUpdateCallPart) con.Part).DataBlock.Ident as IDBBlock;
                    var newIdent = Net.IdentManager.CreateAlarmIdent(oldCrossReferenceLocation, idbBlock, parameterName);
                    if (newIdent != null)
                    {
                        retVal = true;
                        afterPosition.Ident = newIdent;
                        // Marking the layers makes both the reference and its wire part of the
                        // generated code and of the drawing.
                        afterPosition.Layer.IsLayerCode = true;
                        afterPosition.Layer.IsLayerDrawing = true;
                        if (afterPosition.Wire != null)
                        {
                            afterPosition.Wire.Layer.IsLayerCode = true;
                            afterPosition.Wire.Layer.IsLayerDrawing = true;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// 如果连接尚无引用，则为其创建新的连线和参数引用。
        /// </summary>
        /// <param name="con"> 要处理的连接。</param>
        /// <returns>如果已创建参数引用，则返回true。</returns>
        /// <exception cref="Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface.NetUpdateException"> 如果出现长线，则当前不支持Alarm...连接。</exception>
        private static bool CreateParameterReferenceWhenRequired(IFLDNetUpdatePartConnection con)
        {
            var retVal = false;
            var wire = con?.Wire;
            var reference = wire?.AccessHelper?.GetReferences().FirstOrDefault();
            // Nothing happens if a reference already exists. Otherwise the result is true even if
            // the wire is kept.
            if (reference == null)
            {
                retVal = true;
                // A wire with at most one connection is a dangling stub, so it is deleted, and a
                // fresh wire is created below.
                if (wire != null && wire.AccessHelper.ConnectionCount <= 1)
                {
                    wire.WireBuilder.Delete();
                    wire = null;
                }

                // Example: 1 connection deletes the wire, 2 keeps it, and 3 throws, because alarm
                // pins take only point-to-point wires.
                if (wire != null && wire.AccessHelper.ConnectionCount > 2)
                {
                    throw new NetUpdateException("Long wires can not be connected to pins of type 'Alarm...'.");
                }

                con.CreateNewWireAndReferenceForUnconnectedParameterConnection();
            }

            return retVal;
        }

        /// <summary>
        /// 确定给定的连接是否为Alarm连接。
        /// </summary>
        /// <param name="con">要确定的连接。</param>
        /// <returns>如果指定的连接是报警连接，则为true。</returns>
        private bool IsAlarmConnection(IFLDNetUpdatePartConnection con)
        {
            if (con == null)
            {
                return false;
            }

            // Connections without a pin number are not parameter pins and are never treated as
            // alarms.
            if (con.UId.PinNumber == null)
            {
                return false;
            }

            return Net.IsAlarmType(((IFLDPartConnection) con).FldPin.Type.TypeClass);
        }

        /// <summary>
        /// 获取参数名称，如果可用。
        /// </summary>
        /// <param name="con">检索参数名称的连接。</param>
        /// <returns>检索到的参数名称，如果输入要么为空或不包含有效的参数名称，则为null。</returns>
        private static string GetParameterNameFromConnection(IFLDNetUpdatePartConnection con)
        {
            string retVal = null;
            // Only connections whose pin has a pin number have a parameter name; all others return
            // null.
            if (((IHasKey<IFLDPartConnectionInternalUId>) con?.Pin)?.UId?.PinNumber != null)
            {
                var callPart = (IFLDNetUpdateCallPart) con.Part;
                var currentPinId = con.Pin.UId;
                if (callPart.BlockIF != null && currentPinId != null && currentPinId.PinNumber > 0 &&
                    currentPinId.PinNumber <= callPart.BlockIF.BlockParameterInfos.Count)
                {
                    // Pin numbers are 1-based, so pin number 3 reads BlockParameterInfos[2];
                    // out-of-range numbers fall through to the next branches.
                    retVal = callPart.BlockIF.BlockParameterInfos[(int) currentPinId.PinNumber - 1].Name;
                }
                else if (callPart is IFLDNetUpdateInstructionPart && ((IFLDNetUpdateInstructionPart) callPart).Instruction != null && con.Pin.LibParameter != null)
                {
                    retVal = con.Pin.LibParameter.Name;
                }
                else
                {
                    // Last fallback is the FLD pin's own name, used when there is neither a
                    // matching block parameter nor an instruction library parameter.
                    retVal = ((IFLDPartConnection) con).FldPin.Name;
                }
            }

            return retVal;
        }

        #endregion

        #region Helper

        /// <summary>
        ///     处理CREF部分的更新。
        /// </summary>
        /// <param name="part"> 要更新的部件。</param>
        /// <param name="configuration"> 调用更新相关选项的配置。</param>
        /// <param name="replacedCall"> 一个out参数，其值为true表示部件已被更改。</param>
        /// <param name="instanceDBUpdateResult"> 一个out参数，其值为UpdateDatablockResult类型。</param>
        /// <returns>更新后的部件。</returns>
        protected virtual IFLDNetUpdatePart UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration,
            out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            // In this base implementation the instance DB result is always UpdateNotNecessary, and
            // replacedCall reflects only alarm pin changes.
            replacedCall = false;
            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;
            HandleAlarmPins(part as IFLDNetUpdateCallPart, out var changedAlarmPin);
            if (changedAlarmPin)
            {
                replacedCall = true;
            }

            // Runs after alarm handling so that newly created references and idents get their
            // access kinds updated too; the part itself is returned unchanged.
            UpdateSymbolXRefs(part, false);
            return part;
        }

        /// <summary>
        /// 更新给定部件的数据块和操作数的交叉引用访问类型。
        /// </summary>
        /// <param name="part">要检查的部件。</param>
        /// <param name="checkOnly">如果只检查是否需要更新，则为true。</param>
        /// <returns>如果需要或已进行访问类型的更新，则为true，否则为false。</returns>
        protected bool UpdateSymbolXRefs(IFLDNetUpdatePart part, bool checkOnly)
        {
            var retVal = false;
            if (part != null)
            {
                IInstruction instruction = null;
                IBlockInterfaceInfo blockIf = null;
                // Instruction parts supply their generic interface and call parts their block
                // interface; with neither, or without a compile unit, the method returns false.
                if (part is IFLDInstructionPart)
                {
                    instruction = ((IFLDInstructionPart) part).GenericInterface;
                }
                else if (part is IFLDCallPart)
                {
                    blockIf = ((IFLDCallPart) part).BlockIF;
                }

                if (Net.CompileUnit != null)
                {
                    if (instruction != null || blockIf != null)
                    {
                        var identLocationUpdate = Net.GetNewIdentXRefLocationUpdateForSymbolPathRequested(instruction, blockIf);
                        // The instance data block reference is always treated with convertInto
                        // true.
                        if (part is IFLDCallPart && ((IFLDCallPart) part).DataBlock != null)
                        {
                            var dbRef = ((IFLDCallPart) part).DataBlock;
                            if (checkOnly)
                            {
                                if (identLocationUpdate.IsUpdateAccessKindRequired(dbRef.Ident, dbRef.UId, true))
                                {
                                    retVal = true;
                                }
                            }
                            else if (identLocationUpdate.UpdateAccessKind(dbRef.Ident, dbRef.UId, true))
                            {
                                retVal = true;
                            }
                        }

                        foreach (IFLDPartConnection con in part.AccessHelper.GetConnections())
                        {
                            // Only point-to-point wires (exactly two connections) that carry a
                            // reference are checked; the wire's first reference is taken as the
                            // actual parameter.
                            if (con?.Wire != null && con.Wire.AccessHelper.ConnectionCount == 2 &&
                                con.UId != null &&
                                con.Wire.AccessHelper.GetReferences().FirstOrDefault() != null)
                            {
                                var otherCon = con.Wire.AccessHelper.GetReferences().First();
                                if (otherCon != null)
                                {
                                    // convertInto is true for connections on numbered parameter
                                    // pins, false for pins without a number.
                                    var convertInto = con.UId.PinNumber != null;
                                    // In check-only mode the loop stops at the first reference
                                    // that needs an update, since one is enough to answer true.
                                    if (checkOnly)
                                    {
                                        if (!identLocationUpdate.IsUpdateAccessKindRequired
                                                (otherCon.Ident, otherCon.UId, convertInto))
                                        {
                                            continue;
                                        }

                                        retVal = true;
                                        break;
                                    }

                                    // In update mode every connection is processed, and the result
                                    // is true if any access kind changed.
                                    if (identLocationUpdate.UpdateAccessKind(otherCon.Ident, otherCon.UId, convertInto))
                                    {
                                        retVal = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// 分析给定的连接是否可以更新。
        /// </summary>
        /// <param name="iCon">要检查的连接。</param>
        /// <returns>如果连接为空，或是既无显示名称也无标识的引用，则为true，否则为false。</returns>
        protected bool CanUpdateConnection(IFLDNetUpdateWireConnection iCon)
        {
            var con = iCon as IFLDReference;
            // A missing endpoint means nothing is attached, so the connection counts as updatable.
            if (iCon == null)
            {
                return true;
            }

            // An endpoint that is not a reference, such as another part's pin, cannot be updated.
            if (con == null)
            {
                return false;
            }

            // A reference with a null or empty display name and no ident is an empty placeholder;
            // example: DisplayName "" and Ident null gives true.
            if (con.DisplayName is not { Length: > 0 } && con.Ident == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 确定当调用的接口中删除了参数时，对其实际参数应执行的操作。
        /// </summary>
        /// <param name="oldConnection">当前连接。</param>
        /// <param name="forceUpdate">如果要强制更新，则为true。</param>
        /// <param name="deleteActualParameterOnAdaption">如果要删除实际参数，则为true。</param>
        /// <param name="autoDelete">如果要自动删除，则为true。</param>
        /// <returns>定义的动作类型。</returns>
        protected DeletedParameterAction GetActionForDeletedParameter(IFLDNetUpdatePartConnection oldConnection,
            bool forceUpdate, bool deleteActualParameterOnAdaption, bool autoDelete)
        {
            var retVal = DeletedParameterAction.undef;

            // Forcing or delete-on-adaption already allow the update; otherwise an updatable end
            // of wire allows it.
            var updateActualParameter = forceUpdate || deleteActualParameterOnAdaption;
            var otherCon = oldConnection.GetEndOfWire();
            if (!updateActualParameter && CanUpdateConnection(otherCon))
            {
                updateActualParameter = true;
            }

            // autoDelete overrides everything. Otherwise Open when the actual parameter may be
            // updated and Error when it must be kept; example: no force, no delete flag and a wire
            // ending in a named reference gives Error.
            if (autoDelete)
            {
                retVal = DeletedParameterAction.Delete;
            }
            else
            {
                if (updateActualParameter)
                {
                    retVal = DeletedParameterAction.Open;
                }
                else
                {
                    retVal = DeletedParameterAction.Error;
                }
            }

            return retVal;
        }

        #endregion
    }
}
