namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.Common.Interfaces.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System;

    /// <summary>
    /// Platform specific expansion of symbolic FromVariant MC7 instruction.
    /// </summary>
    public sealed partial class PlusExpand : PlusExpandBase
    {
        /// <summary>
        /// Determines which implementation of the MC7+ generation for FromVariant depending on the destination type.
        /// </summary>
        /// <param name="destTypeData">Destination type data.</param>
        /// <returns>Deligate to the MC7 generator function.</returns>
        private Func<IIdent, IIdent, IMember, InsertPos, INativeIdent> GenerateMc7ForFromVariant(ITypeData destTypeData)
        {
            // Arrays are tested first, so an array whose elements are structures takes an array
            // path and never the structure path below.
            if (destTypeData.IsArray)
            {
                // Arrays with dynamic dimensions are split again by element type; structure
                // elements get their own generator.
                if (TypeDataUtilities.ContainsDynamicDimensions(destTypeData))
                {
                    if (IsStructType(destTypeData.ElementType.OperandType))
                    {
                        return GenerateMc7ForVariantToStrDynArray;
                    }

                    return GenerateMc7ForVariantToDynArray;
                }

                return GenerateMc7ForVariantToArray;
            }

            // String types are excluded here even when their operand type counts as a structure,
            // so they fall through to the element reference path.
            if (IsStructType(destTypeData.OperandType) && !destTypeData.IsAnyString)
            {
                return GenerateMc7ForVariantToUdtRef;
            }

            // Any destination that is neither an array nor a non-string structure ends up here.
            return VariantToElemRef;
        }

        /// <summary>
        /// Generates discrete MC7+ code from a given symbolic FromVariant instruction.
        /// </summary>
        /// <param name="destIdent">The destination of the FromVariant instruction.</param>
        /// <param name="srcIdent">The FromVariant source operand.</param>
        /// <param name="destMember">The FromVariant destination member.</param>
        /// <param name="insertPos">The insert position for the MC7+ statements.</param>
        /// <returns>The destination pointer.</returns>
        private INativeIdent GenerateMc7ForVariantToStrDynArray(IIdent destIdent, IIdent srcIdent, IMember destMember, InsertPos insertPos)
        {
            var type = destMember.TypeData;
            INativeIdent refJmp;
            // Library types compare against the library type id; all other structures use the UDT
            // comparison.
            if (type.IsLibraryType)
            {
                refJmp = VariantToUdtBase(destIdent, srcIdent, CompareLibaryRidWithType, insertPos);
            }
            else
            {
                refJmp = VariantToUdtBase(destIdent, srcIdent, CompareUdtRidWithType, insertPos);
            }

            // The dynamic reference is stored only for persistent destination members; otherwise
            // the pointer is just returned.
            if (IsPersistent(destMember))
            {
                StoreDynRef(refJmp, refJmp, insertPos);
            }

            return refJmp;
        }

        /// <summary>
        /// Generates discrete MC7+ code from a given symbolic FromVariant instruction.
        /// </summary>
        /// <param name="destIdent">The destination of the FromVariant instruction.</param>
        /// <param name="srcIdent">The FromVariant source operand.</param>
        /// <param name="destMember">The FromVariant destination member.</param>
        /// <param name="insertPos">The insert position for the MC7+ statements.</param>
        /// <returns>The destination pointer.</returns>
        private INativeIdent GenerateMc7ForVariantToDynArray(IIdent destIdent, IIdent srcIdent, IMember destMember, InsertPos insertPos)
        {
            var type = destMember.TypeData;
            // Checked arrays skip the element type comparison and go straight to the structure
            // comparison below.
            if (type.OperandType != TypeClass.CHECKED_ARRAY)
            {
                var refJmp = VariantToUdtBase(destIdent, srcIdent, CompareElemRidWithType, insertPos);
                if (IsPersistent(destMember))
                {
                    StoreDynRef(refJmp, refJmp, insertPos);
                }

                return refJmp;
            }

            // This comparison is generated only for checked arrays, which are compared like
            // structures.
            if (type.IsLibraryType)
            {
                return VariantToUdtBase(destIdent, srcIdent, CompareLibaryRidWithType, insertPos);
            }

            return VariantToUdtBase(destIdent, srcIdent, CompareUdtRidWithType, insertPos);
        }

        /// <summary>
        /// Generates discrete MC7+ code from a given symbolic FromVariant instruction.
        /// </summary>
        /// <param name="destIdent">The destination of the FromVariant instruction.</param>
        /// <param name="srcIdent">The FromVariant source operand.</param>
        /// <param name="destMember">The FromVariant destination member.</param>
        /// <param name="insertPos">The insert position for the MC7+ statements.</param>
        /// <returns>The destination pointer.</returns>
        private INativeIdent GenerateMc7ForVariantToArray(IIdent destIdent, IIdent srcIdent, IMember destMember, InsertPos insertPos)
        {
            var type = destMember.TypeData;
            // Non-checked arrays are compared by element type id; checked arrays are compared like
            // structures.
            if (type.OperandType != TypeClass.CHECKED_ARRAY)
            {
                return VariantToUdtBase(destIdent, srcIdent, CompareElemRidWithType, insertPos);
            }

            if (type.IsLibraryType)
            {
                return VariantToUdtBase(destIdent, srcIdent, CompareLibaryRidWithType, insertPos);
            }

            return VariantToUdtBase(destIdent, srcIdent, CompareUdtRidWithType, insertPos);
        }

        /// <summary>
        /// Generates discrete MC7+ code from a given symbolic FromVariant instruction.
        /// </summary>
        /// <param name="destIdent">The destination of the FromVariant instruction.</param>
        /// <param name="srcIdent">The FromVariant source operand.</param>
        /// <param name="destMember">The FromVariant destination member.</param>
        /// <param name="insertPos">The insert position for the MC7+ statements.</param>
        /// <returns>The destination pointer.</returns>
        private INativeIdent GenerateMc7ForVariantToUdtRef(IIdent destIdent, IIdent srcIdent, IMember destMember, InsertPos insertPos)
        {
            if (destMember.TypeData.IsLibraryType)
            {
                return VariantToUdtBase(destIdent, srcIdent, CompareLibaryRidWithType, insertPos);
            }

            return VariantToUdtBase(destIdent, srcIdent, CompareUdtRidWithType, insertPos);
        }

        /// <summary>Generates an ANY pointer from a given symbolic FromVariant instruction.</summary>
        /// <param name="destIdent">The destination of the FromVariant instruction.</param>
        /// <param name="srcIdent">The FromVariant source operand.</param>
        /// <param name="destMember">The FromVariant destination member.</param>
        /// <param name="insertPos">The insert position for the MC7+ statements.</param>
        /// <returns>The destination pointer.</returns>
        private INativeIdent VariantToElemRef(IIdent destIdent, IIdent srcIdent, IMember destMember, InsertPos insertPos)
        {
            // Unlike the array and structure paths, the element path always stores the dynamic
            // reference.
            var refJmp = VariantToUdtBase(destIdent, srcIdent, CompareElemRidWithType, insertPos);
            StoreDynRef(refJmp, refJmp, insertPos);
            return refJmp;
        }

        /// <summary>
        /// Generates the base MC7+ code for generating an ANY pointer from a given symbolic FromVariant instruction.
        /// </summary>
        /// <param name="destIdent">The destination of the FromVariant instruction.</param>
        /// <param name="srcIdent">The FromVariant source operand.</param>
        /// <param name="compareToType">The function used to compare the destiniation type.</param>
        /// <param name="insertPos">The insert position for the MC7+ statements.</param>
        /// <returns>The destination pointer.</returns>
        private INativeIdent VariantToUdtBase(IIdent destIdent, IIdent srcIdent, Action<IIdent, bool, uint, IIdent, ILabel, InsertPos> compareToType, InsertPos insertPos)
        {
            // The destination access is expanded at the end of the block, not at insertPos, with
            // protection enabled and no bound checks or copy.
            var actualAccessInfo = new ActualAccessInfo() { Operand = destIdent as IOperand };
            var destPointer = (INativeIdent)ExpandAccess(actualAccessInfo, InsertPos.End, false, true);
            var srcMember = (srcIdent as IInterfaceAccess)?.GetMember();
            // The source may be an interface access or a storage; a source that is neither leaves
            // srcMember null and the next line throws.
            if (srcMember == null)
            {
                srcMember = (srcIdent as ISimaticStorage)?.GetMember();
            }

            var sourceTypeData = srcMember.TypeData;

            var destMember = (destIdent as IInterfaceAccess)?.GetMember();
            if (destMember == null)
            {
                destMember = (destIdent as ISimaticStorage)?.GetMember();
            }

            var destTypeData = destMember.TypeData;

            // These slots receive the fields that the five-way move below unpacks from the source
            // pointer.
            var rid = this.NewLocalSlot(TypeClass.WORD);
            var area = this.NewLocalSlot(TypeClass.BYTE);
            var offset = this.NewLocalSlot(TypeClass.BLOCK_FX);
            var dbNumber = this.NewLocalSlot(TypeClass.BLOCK_FX);
            var udtRid = this.NewLocalSlot(TypeClass.BLOCK_FX);
            var result = this.NewLocalSlot(TypeClass.BOOL);

            // Every failed check jumps to this label, so it must be placed after all generated
            // checks.
            var endLabel = this.NewLabel();

            var destPointerForSrc = ExpandAccess(new ActualAccessInfo { Operand = srcIdent as IOperand }, InsertPos.End, false, false) as INativeIdent;

            // The result is stored first and loaded back at the end label, so each early exit
            // yields the result that was current when it jumped.
            this.AddPStmnt(this.CreateST(result), insertPos);

            // Pre-check: Validate the storage
            this.AddPStmnt(this.CreateNADDR_NIL(false, destPointer), insertPos);
            // A nil source pointer ends the conversion before any field is read from it.
            this.AddPStmnt(this.CreateIS_NIL(destPointerForSrc), insertPos);
            this.AddPStmnt(this.NewPlusStatement(PlusOperator.Jmp_Conditional, OperationFlag.Cond, null, endLabel), insertPos);

            // After the refresh, the conditional jump below leaves the conversion early when the
            // condition is set.
            this.AddPStmnt(this.NewPlusStatement(PlusOperator.Refresh_ANY, OperationFlag.Undef, null, destPointerForSrc), insertPos);

            this.AddPStmnt(this.NewPlusStatement(PlusOperator.Jmp_Conditional, OperationFlag.Cond, null, endLabel), insertPos);

            // The type id, area, offset, block number and UDT id are read only after both checks
            // above have passed.
            this.AddPStmnt(this.CreateMOVE_NADDR_5(rid, area, offset, dbNumber, udtRid, destPointerForSrc), insertPos);

            // The type id is taken without its reference wrapper, so it matches the type that the
            // variant holds.
            uint destRid = PlusExpandUtilities.GetRidWithoutRefTo((IOperand)destIdent);

            // Each comparer decides for itself how the target id is formed; they all jump to the
            // end label on an equal comparison.
            compareToType(destPointerForSrc, sourceTypeData.IsArray, destRid, udtRid, endLabel, insertPos);

            // The dynamic path copies the whole pointer after checking bounds, so the fixed size
            // move below is not needed there.
            if (sourceTypeData.IsArray && TypeDataUtilities.ContainsDynamicDimensions(sourceTypeData))
            {
                CheckAndSetBoundsForDynamicArrays(destPointer, destPointerForSrc, endLabel, sourceTypeData, insertPos);
            }
            else
            {
                if (sourceTypeData.IsArray)
                {
                    CheckAndSetBoundsForArrays(destPointer, destPointerForSrc, endLabel, sourceTypeData, insertPos);
                }

                // The size written comes from the source type at compile time, together with the
                // type id, area and offset read at run time.
                this.AddPStmnt(this.NewPlusStatement(PlusOperator.Move, OperationFlag.Write, null, this.NewNativeConstant(TypeClass.BLOCK_DB, OperandWidth.DWord, sourceTypeData.BitSize), destPointer, rid, area, offset), insertPos);
            }

            this.AddPStmnt(this.NewPlusStatement(PlusOperator.Label, null, endLabel), insertPos);
            this.AddPStmnt(this.CreateLD_BOOL(result), insertPos);
            return destPointer;
        }

        /// <summary>
        /// Checks and sets the bounds for arrays.
        /// </summary>
        /// <param name="destPointer">The destination pointer.</param>
        /// <param name="srcPointer">The source pointer.</param>
        /// <param name="endLabel">The end label.</param>
        /// <param name="srcTypeData">The source type data.</param>
        /// <param name="insertPos">The position in which to insert the MC7 statements.</param>
        private void CheckAndSetBoundsForArrays(
            INativeIdent destPointer,
            INativeIdent srcPointer,
            ILabel endLabel,
            ITypeData srcTypeData,
            InsertPos insertPos)
        {
            // The temporary holds the bounds read from the source, so they can be compared with
            // the bounds in the destination block.
            var localArrayBounds = this.NewTempLocal(ParameterArea.LOCAL, TypeClass.S7ANY);
            var localArrayBoundsPointer = this.NewLocalPointer();

            // The grant covers 8 bytes per dimension plus 4; for example 2 dimensions give 8 * 2 +
            // 4 = 20 bytes.
            var arrayDimensions = srcTypeData.ArrayDimensions.Length;
            this.AddPStmnt(
                this.CreateNADDR_DIRECT_GRANT(
                    true, 8 * arrayDimensions + 4, localArrayBoundsPointer, localArrayBounds),
                insertPos);

            this.GenerateMc7ToMoveBounds(localArrayBoundsPointer, srcPointer, arrayDimensions, insertPos);

            // A failed bounds move leaves the conversion with the result as it stands.
            this.AddPStmnt(
                this.NewPlusStatement(
                    PlusOperator.Jmp_Conditional, OperationFlag.Negated, null, endLabel),
                insertPos);

            uint boundsOffset;
            uint bitOffset = 0u;
            GenerateDynamicArrayBounds(srcTypeData, out boundsOffset, out boundsOffset, out _);
            // The destination area depends on the type of the calling block.
            var destArea = PlusExpandUtilities.BlockTypeToMC7PlusArea(this.Caller.Blocktype, true);

            // The destination pointer is granted the same size as the source bounds, so the
            // structure compare below covers exactly those bytes.
            this.AddPStmnt(
                this.CreateNADDR_DIRECT_GRANT(
                    true, 8 * arrayDimensions + 4, destPointer, this.NewAreaAccess(destArea, boundsOffset, bitOffset)),
                insertPos);

            // Both bound blocks are compared as a structure through the pointer, starting at
            // offset 0.
            this.AddPStmnt(
                this.CreateLD_CMP_STRUCT(
                    Condition.Equal,
                    this.NewNativeConstant(TypeClass.BLOCK_DB, OperandWidth.DWord, 33619970),
                    localArrayBoundsPointer,
                    this.NewPtrIndirectAccess(destPointer, true, 0, false)),
                insertPos);

            this.AddPStmnt(
                this.NewPlusStatement(
                    PlusOperator.Jmp_Conditional, OperationFlag.Cond, null, endLabel),
                insertPos);
        }

        /// <summary>
        /// Checks and sets the bounds for dynamic arrays.
        /// </summary>
        /// <param name="destPointer">The destination pointer.</param>
        /// <param name="srcPointer">The source pointer.</param>
        /// <param name="endLabel">The end label.</param>
        /// <param name="srcTypeData">The source type data.</param>
        /// <param name="insertPos">The position in which to insert the MC7 statements.</param>
        private void CheckAndSetBoundsForDynamicArrays(
            INativeIdent destPointer,
            INativeIdent srcPointer,
            ILabel endLabel,
            ITypeData srcTypeData,
            InsertPos insertPos)
        {
            var localArrayBounds = this.NewTempLocal(ParameterArea.LOCAL, TypeClass.S7ANY);
            var localArrayBoundsPointer = this.NewLocalPointer();
            var amountOfBounds = this.NewLocalSlot(TypeClass.BLOCK_FX);

            // Only 4 bytes are granted, which is enough for the dimension count that is read
            // below.
            this.AddPStmnt(this.CreateNADDR_DIRECT_GRANT(true, 4, localArrayBoundsPointer, localArrayBounds), insertPos);

            // A count of one makes the structure move copy a single entry from the source.
            this.AddPStmnt(this.CreateMOVE(TypeClass.BLOCK_FX, amountOfBounds, this.NewNativeConstant(TypeClass.BLOCK_FX, OperandWidth.DWord, 1)), insertPos);

            // The Eno flag reports whether the move succeeded, and the negated jump below tests
            // it.
            this.AddPStmnt(this.NewPlusStatement(PlusOperator.Move_Struct, OperationFlag.Eno, null, localArrayBoundsPointer, amountOfBounds, srcPointer), insertPos);

            this.AddPStmnt(
                this.NewPlusStatement(
                    PlusOperator.Jmp_Conditional, OperationFlag.Negated, null, endLabel),
                insertPos);

            // The dimension count read at run time is compared with the count known for the source
            // type at compile time.
            this.AddPStmnt(
                this.CreateLD_COMP(
                    Condition.Equal,
                    TypeClass.BLOCK_DB,
                    localArrayBoundsPointer,
                    this.NewNativeConstant(TypeClass.BLOCK_DB, OperandWidth.DWord, srcTypeData.ArrayDimensions.Length)),
                insertPos);

            this.AddPStmnt(
                this.NewPlusStatement(
                    PlusOperator.Jmp_Conditional, OperationFlag.Cond, null, endLabel),
                insertPos);

            // The source pointer is copied into the destination only after every check above has
            // passed.
            this.AddPStmnt(this.CreateMOVE_NADDR(destPointer, srcPointer), insertPos);
        }

        /// <summary>
        /// Compares a UDT type with the specified destination type.
        /// </summary>
        /// <param name="srcIdent">The source identifier.</param>
        /// <param name="isArray">Whether the source type is an array.</param>
        /// <param name="udtRid">The UDT RID.</param>
        /// <param name="type">The destination type.</param>
        /// <param name="endLabel">The end label.</param>
        /// <param name="insertPos">The position in which to insert the MC7 statements.</param>
        private void CompareUdtRidWithType(IIdent srcIdent, bool isArray, uint udtRid, IIdent type, ILabel endLabel, InsertPos insertPos)
        {
            // These slots receive the fields unpacked by the index move; only the converted third
            // field is used in the compare.
            var local = this.NewLocalSlot(TypeClass.BYTE);
            var local2 = this.NewLocalSlot(TypeClass.BYTE);
            var local3 = this.NewLocalSlot(TypeClass.BLOCK_DRW);
            var local4 = this.NewLocalSlot(TypeClass.BLOCK_DR);
            var local5 = this.NewLocalSlot(TypeClass.BLOCK_DB);
            // The index into the callee list ties the generated code to the UDT being referenced.
            var calleeIndex = GetCalleeListIndex(srcIdent, udtRid);
            this.AddPStmnt(this.CreateMOVE_INDEX(local, local2, local3, local4, this.NewNativeConstant(TypeClass.BLOCK_DB, OperandWidth.DWord, calleeIndex)), insertPos);
            this.AddPStmnt(this.CreateConvert(TypeClass.BLOCK_DB, local5, TypeClass.BLOCK_DRW, local3), insertPos);
            // The base constant is negative, so the conversion to uint and the addition of udtRid
            // both wrap in the default unchecked context.
            this.AddPStmnt(this.CreateXOR(false, TypeClass.BLOCK_FX, local5, local5, this.NewNativeConstant(TypeClass.BLOCK_FX, OperandWidth.DWord, (uint)(isArray ? -1728053248 : -1660944384) + udtRid)), insertPos);
            // The jump to the end label happens on equality, as in the other comparers.
            this.AddPStmnt(this.CreateJMP_COMP(Condition.Equal, TypeClass.BLOCK_FX, type, local5, endLabel), insertPos);
        }

        /// <summary>
        /// Compares the library RID with the specified type.
        /// </summary>
        /// <param name="srcIdent">The source identifier.</param>
        /// <param name="isArray">Whether the type is an array.</param>
        /// <param name="rid">The RID.</param>
        /// <param name="type">The datatype.</param>
        /// <param name="endLabel">The end label.</param>
        /// <param name="insertPos">The position in which to insert the MC7 statements.</param>
        private void CompareLibaryRidWithType(IIdent srcIdent, bool isArray, uint rid, IIdent type, ILabel endLabel, InsertPos insertPos)
        {
            var localSlot = this.NewLocalSlot(TypeClass.BLOCK_FX);
            // The array and non-array bases differ, so the same rid gives a different target id
            // for an array than for a single value.
            this.AddPStmnt(this.CreateMOVE(TypeClass.BLOCK_FX, localSlot, this.NewNativeConstant(TypeClass.BLOCK_FX, OperandWidth.DWord, (isArray ? 35127296u : 34078720u) + rid)), insertPos);
            this.AddPStmnt(this.CreateJMP_COMP(Condition.Equal, TypeClass.BLOCK_FX, type, localSlot, endLabel), insertPos);
        }

        /// <summary>
        /// Compares the element RID with the specified type.
        /// </summary>
        /// <param name="srcIdent">The source identifier.</param>
        /// <param name="isArray">Whether the type is an array.</param>
        /// <param name="rid">The RID.</param>
        /// <param name="type">The datatype.</param>
        /// <param name="endLabel">The end label.</param>
        /// <param name="insertPos">The position in which to insert the MC7 statements.</param>
        private void CompareElemRidWithType(IIdent srcIdent, bool isArray, uint rid, IIdent type, ILabel endLabel, InsertPos insertPos)
        {
            var localSlot = this.NewLocalSlot(TypeClass.BLOCK_FX);
            // The rid is added to one of two bases, chosen by whether the source is an array.
            this.AddPStmnt(this.CreateMOVE(TypeClass.BLOCK_FX, localSlot, this.NewNativeConstant(TypeClass.BLOCK_FX, OperandWidth.DWord, (isArray ? 33619968u : 33554432u) + rid)), insertPos);
            this.AddPStmnt(this.CreateJMP_COMP(Condition.Equal, TypeClass.BLOCK_FX, type, localSlot, endLabel), insertPos);
        }
    }
}
