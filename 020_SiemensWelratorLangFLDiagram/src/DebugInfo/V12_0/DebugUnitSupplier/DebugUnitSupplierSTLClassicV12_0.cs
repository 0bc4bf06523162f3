/*
 * Builds watch requests for classic STL statements so that register, status-word and operand
 * values can be shown during online monitoring. When a compile unit is attached, a per-operator
 * mapping is fetched; it is cleared again on detach. For a statement container, the statement's
 * look-at points give code addresses (SAC). The mapping entry for the statement's operator and
 * operand range decides which registers or operands are read at each address. Each requested flag
 * yields one debug value, which is wrapped for recalculation and stored in the container's editor
 * slots. Call parameters, SAC queries and service lookup follow the same DI lookup by UId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.Block.Compiler.Internal.CodeGen.CodeGenCommon.CPUSupport;
using Siemens.Welrator.Lang.Block.Compiler.Internal.CodeGen.IDSupport.BlockTypes;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.STLClassicDIMap;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
    /// <summary>
    /// Classic-target variant of the STL debug unit supplier. It also serves as the reverse-lookup
    /// supplier through GetService.
    /// </summary>
    internal class DebugUnitSupplierSTLClassicV12_0 : DebugUnitSupplierSTLV12_0, IDebugUnitSupplierForReverseLookupClassicTargetV12_0
    {
        /// <summary>
        /// A register mask that has any bit inside this mask is read through the status-word
        /// register (RegisterMask.Stw) in CreateDebugValueForFlagExtra instead of as a plain
        /// register.
        /// </summary>
        private const int StatusWordBitsMask = 0x01FF0000;

        /// <summary>
        /// Operator-to-DI mapping. It is only valid between AttachCompileUnit and
        /// DetachCompileUnit, and CreateDebugValuesForContainer dereferences it without a null
        /// check.
        /// </summary>
        private IDIMappingV12_0 m_DIMapping;

        public DebugUnitSupplierSTLClassicV12_0(IDebugInformationFactory debugInformationFactory) : base(debugInformationFactory)
        {
        }

        public override void AttachCompileUnit(ICompileUnit compileUnit)
        {
            // The mapping is fetched before the base attach runs, so it is already set if the base
            // attach triggers any value creation.
            m_DIMapping = FactoryV12_0.GetDIMapping();
            base.AttachCompileUnit(compileUnit);
        }

        public override void DetachCompileUnit()
        {
            // Dropping the mapping here means a container must not be processed after detach.
            m_DIMapping = null;
            base.DetachCompileUnit();
        }

        /// <summary>
        /// Chooses the container constructor by whether a DI element exists. Without one, the
        /// container is keyed only by the statement uid, as the existing note says it cannot be
        /// mapped to a block range.
        /// </summary>
        protected override DebugValueContainerSTLV12_0 CreateDebugValueContainer(IDebugInformationCollectionKeyProvider diElement, int uid, int operandRefId, AwlRequestFlags requestMask)
        {
            DebugValueContainerSTLV12_0 retVal = null;
            if (diElement == null)
            {
                // No block range. Not mappable.
                retVal = new DebugValueContainerSTLClassicV12_0(uid, operandRefId, requestMask);
            }
            else
            {
                retVal = new DebugValueContainerSTLClassicV12_0(diElement, operandRefId, requestMask);
            }
            return retVal;
        }

        /// <summary>
        /// Creates the watch points and values for one statement container. It looks up the
        /// statement DI, watches its jump look-at points, resolves the status point's SAC to a
        /// statement and length, and looks up the operator DI. It then appends a watch point at
        /// that SAC and either reads Accu1 alone (empty request mask) or fills every requested
        /// slot. Any failure other than a canceled transfer is reported as NotCreated.
        /// </summary>
        protected override AppendJobResult CreateDebugValuesForContainer(IDebugWatchJob watchJob, DebugValueContainerSTLV12_0 debugValueContainer)
        {
            AwlRequestFlags requestMask = debugValueContainer.RequestMask;

            AppendJobResult appendJobResult = AppendJobResult.Ok;

            // retrieve DI
            DebugInformationSTLClassicV12_0 diElement = (DebugInformationSTLClassicV12_0)GetElementDI(debugValueContainer.StatementUId);
            if (diElement == null)
            {
                return AppendJobResult.NotCreated;
            }

            //special case for setback points
            DebugInformationSTLClassicV12_0.LookAtPoint lookAtStatus = null;
            // Only DI elements that have look-at points can be monitored. Without any points,
            // lookAtStatus stays null and the check below returns NotCreated.
            if (diElement.LookAtPoints.CountKeys > 0)
            {
                // The status point is fetched before the jump points are watched. A missing status
                // point still lets the jump watches be appended before NotCreated is returned.
                lookAtStatus = diElement.LookAtPoints.Get(diElement.GetLookAtKeyStatus());
                // Jump look-at points get their own watch points first. Their Accu1 values are not
                // stored in this container.
                appendJobResult = CreateDebugValuesForJumpLookAtPoints(watchJob, diElement);
                if (appendJobResult != AppendJobResult.Ok)
                {
                    return appendJobResult;
                }
            }

            // retrieve mapping for statement
            if (lookAtStatus == null || lookAtStatus.SAC < 0)
            {
                return AppendJobResult.NotCreated;
            }

            // A SAC of 0 or more is a code offset inside the block. Negative values were rejected
            // just above.
            long sacAddress = lookAtStatus.SAC;

            // Starts at -1 so that a lookup that leaves it unset still fails the len < 0 check.
            int len = -1;
            // Requires the compile unit's parent to be an ICodeBlock whose debug block information
            // is classic. Any other type throws an InvalidCastException here rather than returning
            // NotCreated.
            IExpandedStatement statement = ((ClassicDebugBlockInformation)(((ICodeBlock)CompileUnit.Parent).DebugBlockInformation)).GetStatementPlusLength(sacAddress, out len);
            // A null statement or negative length means the SAC does not start a known statement
            // in the block, so no watch point can be built.
            if (statement == null || len < 0)
            {
                return AppendJobResult.NotCreated;
            }

            // The code address covers exactly one statement, from sacAddress for len bytes, in the
            // current block.
            IDebugCodeAddress codeAddress = watchJob.Device.CreateCodeAddress(GetBlockType(), GetBlockNumber(), sacAddress, len, new DebugTimeSignature());
            AwlOperator op = statement.Operation;
            // The replacement only changes the key used for the mapping lookup below. The code
            // address and the statement itself are left as they are.
            if (op == AwlOperator.POP_ORGAP_ORGBP && statement.StatementRange == OperandRange.Accu2)
            {
                // special case: entry of setback and setback_sdb -> row starts with "OB.. STL....: ORGAP"
                op = AwlOperator.POP_ORGAP;
            }

            IOperatorDIV12_0 statementDI;
            // Tries the exact operator and operand-range pair first, then the operator's
            // range-independent entry. For example, an operator with a range-specific entry uses
            // it, while one registered only under OperandRange.None falls back to that entry. If
            // neither exists, nothing is watched.
            if (!m_DIMapping.TryGetValue(op, statement.OpdRange, out statementDI))
            {
                if (!m_DIMapping.TryGetValue(op, OperandRange.None, out statementDI))
                {
                    return AppendJobResult.NotCreated;
                }
            }

            // This overwrite happens before FillRegisterDebugValueList derives the statement data
            // address from statementDI.Statement. The statement slot is therefore always read from
            // whatever register the SAC target maps to.
            statementDI.Statement = StatusTarget.SAC; //Force L SAC
            IDebugWatchPoint watchPoint;
            // A successful result with a null watch point is treated the same as a failure.
            appendJobResult = watchJob.AppendWatchPoint(codeAddress, out watchPoint);
            if (appendJobResult != AppendJobResult.Ok || watchPoint == null)
            {
                if (appendJobResult == AppendJobResult.TransferCanceled)
                {
                    return AppendJobResult.TransferCanceled;
                }

                return AppendJobResult.NotCreated;
            }

            // An empty request mask still registers one Accu1 read at the watch point. The
            // resulting value is only initialised, not stored in any container slot.
            if (requestMask == AwlRequestFlags.None)
            {
                IDebugDataAddress statementAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.Accu1, TypeClass.Undef));
                IDebugValue dummyForTaskCardRegisters;
                appendJobResult = watchPoint.AppendDataAddress(statementAddress, out dummyForTaskCardRegisters);
                if (appendJobResult != AppendJobResult.Ok)
                {
                    if (appendJobResult == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    return AppendJobResult.NotCreated;
                }
                InitDebugValueFromDebugDevice(dummyForTaskCardRegisters, watchJob);
            }
            else
            {
                // With a non-empty mask, every request slot of the container is written, including
                // unrequested ones.
                appendJobResult = FillRegisterDebugValueList(watchJob, debugValueContainer, lookAtStatus, watchPoint, statement, statementDI);
            }

            return appendJobResult;
        }

        /// <summary>
        /// Appends one watch point and one Accu1 read for each look-at point whose key is a jump
        /// key and whose SAC and statement length are both non-negative. Points failing these
        /// checks, or whose code address comes back null, are skipped silently. The first failed
        /// append stops the loop. With no jump keys, the result stays Ok.
        /// </summary>
        private AppendJobResult CreateDebugValuesForJumpLookAtPoints(IDebugWatchJob watchJob, DebugInformationSTLClassicV12_0 debugInformationSTLClassic)
        {
            AppendJobResult appendJobResult = AppendJobResult.Ok;
            foreach (var key in debugInformationSTLClassic.LookAtPoints.Keys)
            {
                if (debugInformationSTLClassic.IsJumpKey(key))
                {
                    DebugInformationSTLClassicV12_0.LookAtPoint lookAtPoint = debugInformationSTLClassic.LookAtPoints.Get(key);
                    if (lookAtPoint.SAC >= 0)
                    {
                        // Uses the length-only query on the generic debug block information.
                        // Unlike the status path, no classic cast is needed here.
                        int len = ((ICodeBlock)CompileUnit.Parent).DebugBlockInformation.GetStatementLength(lookAtPoint.SAC);
                        if (len >= 0)
                        {
                            IDebugCodeAddress codeAddress = watchJob.Device.CreateCodeAddress(GetBlockType(), GetBlockNumber(), lookAtPoint.SAC, len, new DebugTimeSignature());
                            if (codeAddress != null)
                            {
                                IDebugWatchPoint watchPoint = null;
                                appendJobResult = watchJob.AppendWatchPoint(codeAddress, out watchPoint);
                                // A canceled transfer is passed up unchanged so the caller can
                                // stop the whole job. Every other failure becomes NotCreated.
                                if (appendJobResult != AppendJobResult.Ok || watchPoint == null)
                                {
                                    if (appendJobResult == AppendJobResult.TransferCanceled)
                                    {
                                        return AppendJobResult.TransferCanceled;
                                    }

                                    return AppendJobResult.NotCreated;
                                }

                                IDebugValue retVal;
                                // Each jump point reads Accu1 at its own address. The values are
                                // initialised but not kept, so their effect lies only in the
                                // registered watch.
                                appendJobResult = watchPoint.AppendDataAddress(watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterName.Accu1, TypeClass.Undef)), out retVal);
                                if (appendJobResult != AppendJobResult.Ok || retVal == null)
                                {
                                    if (appendJobResult == AppendJobResult.TransferCanceled)
                                    {
                                        return AppendJobResult.TransferCanceled;
                                    }

                                    return AppendJobResult.NotCreated;
                                }

                                InitDebugValueFromDebugDevice(retVal, watchJob);
                            }
                        }
                    }
                }
            }

            // Returns Ok when every jump point was handled or skipped. Otherwise an earlier return
            // has already reported the failure.
            return appendJobResult;
        }

        /// <summary>
        /// Determines what the operand slot reads. When the DI operand target is a reference id or
        /// a special operand, the operand comes from the debug identifier or from memory, and a
        /// constant yields no address. Otherwise the target's register bits give a register
        /// address, which is also returned as stlOperandRegister for CreateDebugValueForFlagExtra.
        /// The outputs are null and None when nothing applies.
        /// </summary>
        private void GetSTLOperandDataAddress(IDebugWatchJob watchJob, DebugInformationSTLClassicV12_0.LookAtPoint lookAtStatus, IExpandedStatement statement, IOperatorDIV12_0 statementDI, out IDebugDataAddress operandDataAddress, out RegisterMask stlOperandRegister)
        {
            operandDataAddress = null;
            stlOperandRegister = RegisterMask.None;
            if (statementDI.Operand == StatusTarget.OperandRefId || statementDI.Operand == StatusTarget.OperandSpecial)
            {
                IOperand operand = null;
                // get operand from debugging identifier
                if (lookAtStatus.RefId != 0)
                {
                    // A RefId of 0 means no debug identifier exists, so this lookup is skipped. A
                    // non-operand identifier also ends up null through the as-cast.
                    operand = GetDebugIdentFromRefId(lookAtStatus.RefId) as IOperand;
                }

                // The fallback searches memory by range, width, byte and bit of the statement,
                // with an undefined type. The byte and bit numbers are truncated to ushort.
                if (operand == null)
                {
                    // if debugging identifier wasn't found then find operand in memory
                    operand = this.FindOperand(statement.OpdRange, statement.OpdWidth, TypeClass.Undef, (ushort)statement.ByteNumber, (ushort)statement.BitNumber);
                }

                // Constants have no runtime location, so they get no data address. A null operand
                // from FindOperand also reaches CreateDataAddress here.
                if (!(operand is IConstant))
                {
                    operandDataAddress = watchJob.Device.CreateDataAddress(operand);
                }
            }
            else
            {
                // Removing the Register marker leaves only the register bits, which are then read
                // as a RegisterMask. If no bits remain, the result is None and no address is
                // created.
                stlOperandRegister = (RegisterMask)(statementDI.Operand & ~StatusTarget.Register);
                if (stlOperandRegister != RegisterMask.None)
                {
                    operandDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(stlOperandRegister, TypeClass.Undef));
                }
            }
        }

        /// <summary>
        /// Derives the statement slot address from the register bits of statementDI.Statement. It
        /// returns null when no register bits remain after the Register marker is removed.
        /// </summary>
        private IDebugDataAddress GetSTLStatementDataAddress(IDebugWatchJob watchJob, IOperatorDIV12_0 statementDI)
        {
            IDebugDataAddress debugDataAddress = null;
            RegisterMask stlStatementRegister = (RegisterMask)(statementDI.Statement & ~StatusTarget.Register);
            if (stlStatementRegister != RegisterMask.None)
            {
                debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(stlStatementRegister, TypeClass.Undef));
            }

            return debugDataAddress;
        }

        /// <summary>
        /// Fills the container's EditorDebugValues array indexed by AwlRequestIndex. The statement
        /// and operand addresses are computed once and shared by the flag handlers. Failed appends
        /// other than cancellation are ignored, and their slot receives null.
        /// </summary>
        private AppendJobResult FillRegisterDebugValueList(IDebugWatchJob watchJob, DebugValueContainerSTLV12_0 debugValueContainer, DebugInformationSTLClassicV12_0.LookAtPoint lookAtStatus, IDebugWatchPoint watchPoint, IExpandedStatement statement, IOperatorDIV12_0 statementDI)
        {
            int uid = debugValueContainer.UId;
            IDebugValueSTX[] debugValues = debugValueContainer.EditorDebugValues;
            AwlRequestFlags requestMask = debugValueContainer.RequestMask;

            IDebugDataAddress debugDataAddress = GetSTLStatementDataAddress(watchJob, statementDI);
            IDebugDataAddress stlOperandDebugAddress;
            RegisterMask stlOperandRegister;
            GetSTLOperandDataAddress(watchJob, lookAtStatus, statement, statementDI, out stlOperandDebugAddress, out stlOperandRegister);

            // Both arrays come from Enum.GetValues, so they are in ascending order of value, and
            // the loop relies on that order to pair them.
            AwlRequestFlags[] awlRequestFlagValues = (AwlRequestFlags[])Enum.GetValues(typeof(AwlRequestFlags));
            int[] awlRequestIndexValues = (int[])Enum.GetValues(typeof(AwlRequestIndex));

            // One pass per request index. Index i is paired with the flag at position i + 1, so
            // the first flag value is never used as a request.
            for (int i = 0; i < awlRequestIndexValues.Length; ++i)
            {
                AwlRequestFlags cflag = awlRequestFlagValues[i + 1];
                AppendJobResult appendJobResult = AppendJobResult.Ok;
                IDebugValue tmpValue = null;

                // Unrequested flags skip creation but still fall through to the slot assignment
                // with a null value.
                if ((cflag & requestMask) != AwlRequestFlags.None)
                {
                    switch (cflag)
                    {
                        case AwlRequestFlags.FlagStatement:
                            appendJobResult = CreateDebugValueForFlagStatement(watchPoint, debugDataAddress, out tmpValue);
                            break;
                        case AwlRequestFlags.FlagOperand:
                            appendJobResult = CreateDebugValueForFlagOperand(lookAtStatus, watchPoint, statement, statementDI, stlOperandDebugAddress, out tmpValue);
                            break;
                        case AwlRequestFlags.FlagExtra:
                            appendJobResult = CreateDebugValueForFlagExtra(watchJob, lookAtStatus, watchPoint, statement, statementDI, stlOperandRegister, out tmpValue);
                            break;
                        default:
                            // Every flag other than statement, operand and extra is treated as a
                            // single register, derived from the flag value itself.
                            appendJobResult = CreateDebugValueForFlagForRegisterTaskCard(watchJob, watchPoint, cflag, out tmpValue);
                            break;
                    }

                    // Only cancellation aborts the fill. Other failures leave tmpValue null and
                    // the loop goes on.
                    if (appendJobResult == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                }

                // A null tmpValue produces a null slot, because GetDecoratedDebugValue returns
                // null for null input.
                IDebugValueSTX finalisedValue = GetDecoratedDebugValue(uid, watchJob, tmpValue);
                debugValues[awlRequestIndexValues[i]] = finalisedValue;
            }

            // Reports Ok even if some individual slots could not be created.
            return AppendJobResult.Ok;
        }

        /// <summary>
        /// Maps a register request flag to a register by shifting it right by three bits. For
        /// example, a flag value of 0x40 gives a mask of 0x8. A shift result of None means no read
        /// is appended and value stays null.
        /// </summary>
        private AppendJobResult CreateDebugValueForFlagForRegisterTaskCard(IDebugWatchJob watchJob, IDebugWatchPoint watchPoint, AwlRequestFlags flag, out IDebugValue value)
        {
            AppendJobResult retVal = AppendJobResult.Ok;
            value = null;
            RegisterMask registerMask = (RegisterMask)((int)flag >> 3);
            if (registerMask != RegisterMask.None)
            {
                IDebugDataAddress debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(registerMask, TypeClass.Undef));
                retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                if (retVal == AppendJobResult.TransferCanceled)
                {
                    return AppendJobResult.TransferCanceled;
                }
                // Initialisation runs whether or not the append succeeded, unless the transfer was
                // canceled.
                InitDebugValueFromDebugDevice(value, watchJob);
            }
            return retVal;
        }

        /// <summary>
        /// Builds the extra slot by testing conditions in a fixed order, and the first match wins.
        /// The order is status-word bits in the DI extra target, any other register bits, Accu1 or
        /// Accu2 operand ranges whose low half is not already the operand register, then counter or
        /// timer operands. Next come PI, Z, None or P access with a constant operand, read through
        /// AR1 or AR2, and finally memory-indirect operands. If nothing matches, value stays null.
        /// </summary>
        private AppendJobResult CreateDebugValueForFlagExtra(IDebugWatchJob watchJob, DebugInformationSTLClassicV12_0.LookAtPoint lookAtStatus, IDebugWatchPoint watchPoint, IExpandedStatement statement, IOperatorDIV12_0 statementDI, RegisterMask stlOperandRegister, out IDebugValue value)
        {
            AppendJobResult retVal = AppendJobResult.Ok;
            value = null;
            // The DI extra target is stripped of its Register marker in the same way as the
            // statement and operand targets.
            RegisterMask registerMask = (RegisterMask)(statementDI.Extra & ~StatusTarget.Register);
            IDebugDataAddress debugDataAddress = null;

            // Any bit in StatusWordBitsMask selects the status word. Bits outside it do not
            // prevent this branch from being taken.
            if (((int)registerMask & StatusWordBitsMask) != 0)
            {
                // The whole status word is read as Bool with a HexDWord default format. The actual
                // bit selection is left to the DebugValueForSTW wrapper.
                debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterMask.Stw, TypeClass.Undef));
                debugDataAddress.DataType = TypeClass.Bool;
                ((IDebugDataAddressForSTL)debugDataAddress).Register = RegisterMask.Stw;
                debugDataAddress.DefaultFormat = Format.HexDWord;
                if (debugDataAddress != null)
                {
                    retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                    if (retVal == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                }

                if (value != null)
                {
                    InitDebugValueFromDebugDevice(value, watchJob);
                    // The wrapper receives the full extra register mask, so it can pick the
                    // requested status bits out of the raw status word.
                    value = new DebugValueForSTW(GetDebugValueDependencyResolver(watchJob), value, registerMask);
                }
            }
            else if (registerMask != RegisterMask.None)
            {
                // Plain register case: the extra target names a register with no status-word bits.
                debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(registerMask, TypeClass.Undef));
                if (debugDataAddress != null)
                {
                    retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                    if (retVal == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    InitDebugValueFromDebugDevice(value, watchJob);
                }

                if (value != null)
                {
                    // Boolean register values are shown in hex. Other register values take the
                    // operator's type and format from the DI and are shown with thousands
                    // separators.
                    if (value.DataType == TypeClass.Bool)
                    {
                        value.OutputFormat = value.DefaultFormat = Format.HexDWord;
                    }
                    else
                    {
                        value.DataType = statementDI.OperatorType;
                        value.DefaultFormat = statementDI.OperatorFormat;
                        value.OutputFormat = value.DefaultFormat;
                        value.OutputFormatFlags = FormatFlags.ThousandsSeparator;
                    }
                }
            }
            else if (statement.OpdRange == OperandRange.Accu1 && stlOperandRegister != RegisterMask.Accu1l)
            {
                // For Accu1 operands, the low half of Accu1 is read as Int unless the operand slot
                // already reads that same register.
                debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterMask.Accu1l, TypeClass.Int));
                retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                if (retVal == AppendJobResult.TransferCanceled)
                {
                    return AppendJobResult.TransferCanceled;
                }
                InitDebugValueFromDebugDevice(value, watchJob);
            }
            else if (statement.OpdRange == OperandRange.Accu2 && stlOperandRegister != RegisterMask.Accu2l)
            {
                // Same rule as the Accu1 case, applied to Accu2 and its low half.
                debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(RegisterMask.Accu2l, TypeClass.Int));
                retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                if (retVal == AppendJobResult.TransferCanceled)
                {
                    return AppendJobResult.TransferCanceled;
                }
                InitDebugValueFromDebugDevice(value, watchJob);
            }
            else if (statementDI.Operand != StatusTarget.OperandSpecial && (statement.OpdRange == OperandRange.C || statement.OpdRange == OperandRange.T))
            {
                // Counter and timer operands are read through their debug identifier only. Without
                // a RefId, or if the identifier is not an operand, no value is created.
                IOperand operand = null;

                // get operand from debugging identifier
                if (lookAtStatus.RefId != 0)
                {
                    operand = GetDebugIdentFromRefId(lookAtStatus.RefId) as IOperand;
                }

                // A null operand leaves retVal Ok and value null, so the slot ends up empty
                // without reporting an error.
                if (operand != null)
                {
                    debugDataAddress = watchJob.Device.CreateDataAddress(operand);
                    retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                    if (retVal == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    InitDebugValueFromDebugDevice(value, watchJob);
                }
            }
            else if (statement.Access == AwlAccess.PI || statement.Access == AwlAccess.Z || statement.Access == AwlAccess.None || statement.Access == AwlAccess.P)
            {
                // For these access kinds the identifier is expected to be a constant offset, and
                // any other kind leaves value null.
                IConstant operand = null;

                // get operand from debugging identifier
                if (lookAtStatus.RefId != 0)
                {
                    operand = GetDebugIdentFromRefId(lookAtStatus.RefId) as IConstant;
                }

                if (operand != null)
                {
                    // PI and Z access read AR1, while None and P access read AR2. The register is
                    // always read as a Pointer.
                    registerMask = RegisterMask.Ar1;
                    if (statement.Access == AwlAccess.None || statement.Access == AwlAccess.P)
                    {
                        registerMask = RegisterMask.Ar2;
                    }
                    debugDataAddress = watchJob.Device.CreateDataAddress(IdentCacheFacade.CreateNativeRegister(registerMask, TypeClass.Pointer));
                    IDebugValue ar1Register;
                    retVal = watchPoint.AppendDataAddress(debugDataAddress, out ar1Register);
                    if (retVal == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    InitDebugValueFromDebugDevice(ar1Register, watchJob);
                    // Without a raw buffer there is nothing to combine with the constant offset,
                    // so no value is produced.
                    if (ar1Register == null || ar1Register.RawValueByteBuffer == null)
                    {
                        value = null;
                    }
                    else
                    {
                        // The address register value and the constant offset are combined into one
                        // value. The dependency resolver is keyed by the register's mnemonic.
                        value = new DebugValueIndirectAdressingARwithConstOffset(GetDebugValueDependencyResolver(watchJob, ar1Register.Mnemonic), operand, ar1Register);
                    }
                }
            }
            else if (statement.Access.IsMemoryIndirectAccess())
            {
                // Memory-indirect access reads the operand named by the debug identifier. The data
                // type applied depends on the statement's own range.
                IOperand operand = null;

                // get operand from debugging identifier
                if (lookAtStatus.RefId != 0)
                {
                    operand = GetDebugIdentFromRefId(lookAtStatus.RefId) as IOperand;
                }

                if (operand != null)
                {
                    debugDataAddress = watchJob.Device.CreateDataAddress(operand);
                    // For word-wide operands, the statement range picks a display type. For
                    // example, a T range is shown as Timer and an M range as Time. Any range not
                    // listed keeps the address's own type and format.
                    if (statement.OpdWidth == OperandWidth.W)
                    {
                        bool isSpecificCase = true;
                        switch (statement.StatementRange)
                        {
                            case OperandRange.T:
                                debugDataAddress.DataType = TypeClass.Timer;
                                break;
                            case OperandRange.StringPointer:
                            case OperandRange.Bit16Pointer:
                                debugDataAddress.DataType = TypeClass.Int;
                                break;
                            case OperandRange.I:
                                debugDataAddress.DataType = TypeClass.DInt;
                                break;
                            case OperandRange.Q:
                                debugDataAddress.DataType = TypeClass.DWord;
                                break;
                            case OperandRange.M:
                                debugDataAddress.DataType = TypeClass.Time;
                                break;
                            case OperandRange.DBArea:
                                debugDataAddress.DataType = TypeClass.UInt;
                                break;
                            case OperandRange.DIArea:
                                debugDataAddress.DataType = TypeClass.UDInt;
                                break;
                            case OperandRange.LArea:
                                debugDataAddress.DataType = TypeClass.DATE_AND_TIME;
                                break;
                            case OperandRange.C:
                                debugDataAddress.DataType = TypeClass.Counter;
                                break;
                            case OperandRange.PArea:
                                debugDataAddress.DataType = TypeClass.TimeOfDay;
                                break;
                            default:
                                isSpecificCase = false;
                                break;
                        }

                        // Every range listed in the switch also gets a decimal default format. The
                        // default case leaves the format untouched.
                        if (isSpecificCase)
                        {
                            debugDataAddress.DefaultFormat = Format.Decimal;
                        }
                    }
                    else
                    {
                        // Operands that are not word-wide default to Pointer format.
                        debugDataAddress.DefaultFormat = Format.Pointer;
                    }

                    retVal = watchPoint.AppendDataAddress(debugDataAddress, out value);
                    if (retVal == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    InitDebugValueFromDebugDevice(value, watchJob);

                    //special case
                    if (value != null)
                    {
                        // A value the device reports as Pointer32 is shown as a hex double word.
                        // Otherwise the address's default format is copied onto the value with
                        // thousands separators.
                        if (value.OutputFormat == Format.Pointer32)
                        {
                            value.OutputFormat = value.DefaultFormat = Format.HexDWord;
                        }
                        else
                        {
                            value.DefaultFormat = debugDataAddress.DefaultFormat;
                            value.OutputFormat = value.DefaultFormat;
                            value.OutputFormatFlags = FormatFlags.ThousandsSeparator;
                        }
                    }
                }
            }

            // Returns Ok in every branch that matched nothing or created nothing. Only append
            // results from the device are passed through.
            return retVal;
        }

        /// <summary>
        /// Reads the operand slot from the address prepared by GetSTLOperandDataAddress. It then
        /// sets the value's type and format in this order of precedence: a global reference with
        /// its own operand format, then the DI operator format or type, then the type of the
        /// operand behind the RefId. Boolean and pointer fix-ups follow. A null address yields no
        /// value and Ok.
        /// </summary>
        private AppendJobResult CreateDebugValueForFlagOperand(DebugInformationSTLClassicV12_0.LookAtPoint lookAtStatus, IDebugWatchPoint watchPoint, IExpandedStatement statement, IOperatorDIV12_0 statementDI, IDebugDataAddress operandDataAddress, out IDebugValue value)
        {
            AppendJobResult retVal = AppendJobResult.Ok;
            value = null;
            if (operandDataAddress != null)
            {
                retVal = watchPoint.AppendDataAddress(operandDataAddress, out value);
                if (retVal == AppendJobResult.TransferCanceled)
                {
                    return AppendJobResult.TransferCanceled;
                }
                if (value != null)
                {
                    // A globally accessed reference that carries an explicit operand format uses
                    // that format. Word-wide statements are additionally shown as Word.
                    if (statement.OpdRange == OperandRange.UseReference && statement.Access == AwlAccess.Global && statement.OperandFormat != Format.None)
                    {
                        if (statement.StatementWidth == OperandWidth.W)
                        {
                            value.DataType = TypeClass.Word;
                        }
                        value.DefaultFormat = statement.OperandFormat;
                        value.OutputFormat = value.DefaultFormat;
                    }
                    else if (statementDI.OperatorFormat != Format.None || statementDI.OperatorType != TypeClass.Undef)
                    {
                        // Word width takes precedence over the DI type. Counter and timer types
                        // are replaced by pointer-area types, and any other defined DI type is
                        // copied as is.
                        if (statement.StatementWidth == OperandWidth.W)
                        {
                            value.DataType = TypeClass.Word;
                        }
                        else if (statementDI.OperatorType == TypeClass.Counter)
                        {
                            value.DataType = TypeClass.AnyPointerArea;
                        }
                        else if (statementDI.OperatorType == TypeClass.Timer)
                        {
                            value.DataType = TypeClass.BitPointerArea;
                        }
                        else if (statementDI.OperatorType != TypeClass.Undef)
                        {
                            value.DataType = statementDI.OperatorType;
                        }

                        // The DI operator format is copied even when it is None, provided the DI
                        // type was defined.
                        value.DefaultFormat = statementDI.OperatorFormat;
                        value.OutputFormat = value.DefaultFormat;
                    }
                    else
                    {
                        // No format information applies, so the type is taken from the operand
                        // itself.
                        IOperand operand = null;
                        // The identifier is skipped only when the access is PI, Z, None or P and
                        // the status target also flags AR1 or AR2. In that case the value is read
                        // through an address register rather than as the identifier's operand.
                        if (lookAtStatus.RefId != 0 && (!(statement.Access == AwlAccess.PI || statement.Access == AwlAccess.Z || statement.Access == AwlAccess.None || statement.Access == AwlAccess.P)
                            || !lookAtStatus.StatusTarget.HasAnyFlag(DebugInformationSTLClassicV12_0StatusTarget.AR1, DebugInformationSTLClassicV12_0StatusTarget.AR2)))
                        {
                            operand = GetDebugIdentFromRefId(lookAtStatus.RefId) as IOperand;
                        }

                        if (operand != null)
                        {
                            // Clearing the default format lets the formatting follow from the
                            // operand's own type.
                            value.DataType = operand.Type.TypeClass;
                            value.DefaultFormat = Format.None;
                        }
                    }

                    // This check runs after all type assignments above, so a Bool from any source
                    // ends up in HexDWord.
                    if (value.DataType == TypeClass.Bool)
                    {
                        value.OutputFormat = value.DefaultFormat = Format.HexDWord;
                    }
                    else if (value.OutputFormat == Format.Pointer)
                    {
                        // Pointer output is kept as a Pointer type only for values read from an
                        // accumulator or address register.
                        if (value.DataAddress.Register.HasFlag(RegisterMask.Accu1) || value.DataAddress.Register.HasFlag(RegisterMask.Accu2) || value.DataAddress.Register.HasFlag(RegisterMask.Ar1) || value.DataAddress.Register.HasFlag(RegisterMask.Ar2))
                        {
                            value.DataType = TypeClass.Pointer;
                        }
                    }

                    // Here initialisation runs after the type and format adjustments. In the
                    // statement and register handlers it runs before them.
                    InitDebugValueFromDebugDevice(value, watchPoint.Job);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the statement slot from the register address derived from the DI statement target.
        /// The value is always formatted as a hex double word. A null address yields no value and
        /// Ok.
        /// </summary>
        private AppendJobResult CreateDebugValueForFlagStatement(IDebugWatchPoint watchPoint, IDebugDataAddress statementDataAddress, out IDebugValue value)
        { 
            AppendJobResult retVal = AppendJobResult.Ok;
            value = null;
            if (statementDataAddress != null)
            {
                retVal = watchPoint.AppendDataAddress(statementDataAddress, out value);
                if (retVal == AppendJobResult.TransferCanceled)
                {
                    return AppendJobResult.TransferCanceled;
                }
                if (value != null)
                {
                    InitDebugValueFromDebugDevice(value, watchPoint.Job);
                    value.DefaultFormat = Format.HexDWord;
                    value.OutputFormat = value.DefaultFormat;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Creates the value for one call parameter at a given position. The parameter DI is taken
        /// from the status look-at point of the statement's DI, and code and data addresses are
        /// built for it. It then produces a placeholder value for unusable address lists, one
        /// watched value for a single pair, or one combined value over several watch points.
        /// </summary>
        protected override AppendJobResult CreateDebugValueForCallContainer(IDebugWatchJob watchJob, DebugValueCallParameterContainerSTLV12_0 debugValueCallParameterListValue)
        {
            // retrieve existing values
            IDebugValueSTX debugValue = null;
            UIdMeaning meaning = debugValueCallParameterListValue.Meaning;
            int uid = debugValueCallParameterListValue.UId;
            int position = debugValueCallParameterListValue.Position;
            IDebugDevice dev = watchJob.Device;

            // retrieve DI
            CheckDIElementsExist();
            DebugInformationSTLClassicV12_0 diElement = GetElementDI(uid) as DebugInformationSTLClassicV12_0;

            // Stays null when the DI element, its status point or the parameter at this position
            // is missing, and then nothing is created.
            DebugInformationCallParameterClassicV12_0 callParamDI = null;
            if (diElement != null)
            {
                DebugInformationSTLClassicV12_0.LookAtPoint lookAtStatus = diElement.LookAtPoints.Get(diElement.GetLookAtKeyStatus());
                if (lookAtStatus != null)
                {
                    callParamDI = lookAtStatus.GetParamDI((uint)position);
                }
            }
            if (callParamDI == null)
            {
                return AppendJobResult.NotCreated;
            }

            List<IDebugCodeAddress> codeAddresses = new List<IDebugCodeAddress>();
            List<IDebugDataAddress> operandDataAddresses = new List<IDebugDataAddress>();
            // Fills both lists with matching entries, where the code address at each index belongs
            // to the data address at the same index.
            CreateCodeAndDataAddressForClassicCallParameter(dev, meaning, callParamDI, codeAddresses, operandDataAddresses);

            // Empty or mismatched lists cannot be paired. The container then gets a placeholder
            // value carrying the current mnemonic, which is not bound to any watch point.
            if (codeAddresses.Count == 0 || operandDataAddresses.Count == 0 || codeAddresses.Count != operandDataAddresses.Count)
            {
                DebugValueForRecalculation dbgvalue = GetDecoratedDebugValue(uid, watchJob, dev.CreateDebugValue());
                dbgvalue.Mnemonic = BlockLogicExtractionInterface.CurrentMNemonic;
#pragma warning disable CS0612
                dbgvalue.OutputFormat = Format.HexB;
#pragma warning restore CS0612
                debugValue = dbgvalue;
            }
            else if (codeAddresses.Count == 1 && operandDataAddresses.Count == 1)
            {
                IDebugWatchPoint watchPoint;
                // Single pair: one watch point with one data read. Boolean results are shown as a
                // hex double word.
                AppendJobResult appendJobResult = watchJob.AppendWatchPoint(codeAddresses[0], out watchPoint);
                if (appendJobResult != AppendJobResult.Ok)
                {
                    if (appendJobResult == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    return AppendJobResult.NotCreated;
                }

                IDebugValue debugValue1;
                appendJobResult = watchPoint.AppendDataAddress(operandDataAddresses[0], out debugValue1);
                if (appendJobResult != AppendJobResult.Ok)
                {
                    if (appendJobResult == AppendJobResult.TransferCanceled)
                    {
                        return AppendJobResult.TransferCanceled;
                    }
                    return AppendJobResult.NotCreated;
                }
                InitDebugValueFromDebugDevice(debugValue1, watchJob);
                if (debugValue1.DataType == TypeClass.Bool)
                {
                    debugValue1.OutputFormat = Format.HexDWord;
                }
                // Only the single-value case is wrapped for recalculation. The placeholder is
                // already wrapped, and the multi-part value is stored as it is.
                debugValue = GetDecoratedDebugValue(uid, watchJob, debugValue1);
            }
            else
            {
                //Multiple 4-byte memory ares -> wrap as a DebugValueMultipleByteArrays
                DebugValueMultipleByteArrays multipleByteArrays = new DebugValueMultipleByteArrays(GetDebugValueDependencyResolver(watchJob));
                // The combined value takes the parameter's uid directly, because it is not passed
                // through GetDecoratedDebugValue.
                multipleByteArrays.UId = uid;
                List<IDebugValue> dbgValues = new List<IDebugValue>();
                // One watch point per code address. For example, three address pairs give three
                // watch points and three entries in DebugValueData. Any single failure abandons
                // the whole parameter.
                for (int i = 0; i < codeAddresses.Count; ++i)
                {
                    IDebugWatchPoint watchPoint;
                    AppendJobResult appendJobResult = watchJob.AppendWatchPoint(codeAddresses[i], out watchPoint);
                    if (appendJobResult != AppendJobResult.Ok)
                    {
                        if (appendJobResult == AppendJobResult.TransferCanceled)
                        {
                            return AppendJobResult.TransferCanceled;
                        }
                        return AppendJobResult.NotCreated;
                    }

                    IDebugValue debugValue2;
                    appendJobResult = watchPoint.AppendDataAddress(operandDataAddresses[i], out debugValue2);
                    if (appendJobResult != AppendJobResult.Ok || debugValue2 == null)
                    {
                        if (appendJobResult == AppendJobResult.TransferCanceled)
                        {
                            return AppendJobResult.TransferCanceled;
                        }
                        return AppendJobResult.NotCreated;
                    }

                    InitDebugValueFromDebugDevice(debugValue2, watchPoint.Job);
                    dbgValues.Add(debugValue2);
                }
                multipleByteArrays.DebugValueData = dbgValues.ToArray();
                // Pointer-like meanings are shown as a pointer or an ANY pointer, depending on the
                // parameter's DI type. Other types and meanings keep the default format.
                if (meaning == UIdMeaning.Pointer32 || meaning == UIdMeaning.DateandTime)
                {
                    if (callParamDI.Type != DebugInformationOperandTypeV12_0.Undef)
                    {
                        switch (callParamDI.Type)
                        {
                            case DebugInformationOperandTypeV12_0.Pointer:
                                multipleByteArrays.OutputFormat = Format.Pointer;
                                break;
                            case DebugInformationOperandTypeV12_0.Any:
                                multipleByteArrays.OutputFormat = Format.AnyPointer;
                                break;
                        }
                    }
                }
                debugValue = multipleByteArrays;
            }
            // The container's value is set only on success. Early returns leave it unchanged.
            debugValueCallParameterListValue.EditorDebugValue = debugValue;
            return AppendJobResult.Ok;
        }

        /// <summary>
        /// Returns a value that supports recalculation, or null for null input. A value that is not
        /// yet of that kind is wrapped, and its default and output formats are copied onto the
        /// wrapper. A value that already is one is reused as it is.
        /// </summary>
        protected DebugValueForRecalculation GetDecoratedDebugValue(int UId, IDebugJob debugJob, IDebugValue debugValueToDecorate)
        {
            DebugValueForRecalculation retVal = null;
            if (debugValueToDecorate != null)
            {
                if (!(debugValueToDecorate is DebugValueForRecalculation))
                {
                    retVal = new DebugValueForRecalculation(GetDebugValueDependencyResolver(debugJob));
                    retVal.AggregatedDebugValue = debugValueToDecorate;
                    retVal.DefaultFormat = debugValueToDecorate.DefaultFormat;
                    retVal.OutputFormat = debugValueToDecorate.OutputFormat;
                }
                else
                {
                    retVal = (DebugValueForRecalculation)debugValueToDecorate;
                }
                // A UId of 0 leaves the value's existing UId unchanged.
                if (UId != 0)
                {
                    retVal.UId = UId;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks up the DI element by uid together with the classic STL DI type. It returns null
        /// when no DI collection exists or the pair is not present.
        /// </summary>
        public override IDebugInformationCollectionKeyProvider GetElementDI(int uid)
        {
            IDebugInformationCollectionKeyProvider diElement = null;
            if (DIElements == null)
            {
                diElement = null;
            }
            else if (!DIElements.TryGetValue(new DIInfoPair(uid, typeof(DebugInformationSTLClassicV12_0)), out diElement))
            {
                diElement = null;
            }
            return diElement;
        }

        /// <summary>
        /// Returns the SAC of the statement's status look-at point, or -1 when there is no DI
        /// element or no status point. A negative SAC stored in the point is returned unchanged.
        /// </summary>
        public override long GetSAC(int UId)
        {
            long result = -1L;
            CheckDIElementsExist();
            DebugInformationSTLClassicV12_0 diElement = GetElementDI(UId) as DebugInformationSTLClassicV12_0;
            if (diElement != null)
            {
                DebugInformationSTLClassicV12_0.LookAtPoint lookAtStstus = diElement.GetLookAtPointStatus();
                if (lookAtStstus != null)
                {
                    result = lookAtStstus.SAC;
                }
            }
            return result;
        }

        /// <summary>
        /// Like GetSAC, but uses the call-path-trigger look-at point and also maps a negative
        /// stored SAC to -1.
        /// </summary>
        public override long GetSACForCallPathTrigger(int UId)
        {
            long result = -1L;
            CheckDIElementsExist();
            DebugInformationSTLClassicV12_0 diElement = GetElementDI(UId) as DebugInformationSTLClassicV12_0;
            if (diElement != null)
            {
                DebugInformationSTLClassicV12_0.LookAtPoint lookAtStstus = diElement.LookAtPoints.Get(diElement.GetLookAtKeyCallPathTrigger());
                if (lookAtStstus != null && lookAtStstus.SAC >= 0)
                {
                    result = lookAtStstus.SAC;
                }
            }

            return result;
        }

        #region IServiceProvider implementation

        /// <summary>
        /// The base service wins. Only if it returns null are the break point supplier and the
        /// reverse-lookup interface provided here.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            object service = base.GetService(serviceType);
            if (service == null)
            {
                if (serviceType == typeof(IDebugUnitBreakPointSupplier))
                {
                    if (DebugUnitBreakPointSupplierBase == null)
                    {
                        // Created on first request and cached in the shared property, so later
                        // requests return the same instance.
                        DebugUnitBreakPointSupplierBase = new DebugUnitBreakPointSupplierSTLClassicV12_0(this);
                    }
                    service = DebugUnitBreakPointSupplierBase;
                }
                else if (serviceType == typeof(IDebugUnitSupplierForReverseLookupClassicTargetV12_0))
                {
                    // This class implements the reverse-lookup interface itself, so it returns
                    // itself.
                    service = this;
                }
            }
            return service;
        }
        #endregion
    }
}
