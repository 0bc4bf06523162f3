/*
 * Computes the three components of a pointer (a block number, an area code and an offset) for an
 * operand, returning them as out operands together with a sequence whose operand list holds the
 * same three in that order. The public Expand refuses indexed storage and dispatches by the
 * operand's runtime interface to one of four private overloads; anything unmatched yields null
 * outputs and a null sequence. DB-block, global, simple and Temp accesses become constants with no
 * statements. Other interface accesses emit statements built through the fluent _ helper, and a
 * member whose slot is not a pointer may first be copied to the local stack. The block class given
 * to the constructor decides whether Input, Output, InOut and Static members are reached through
 * an instance pointer.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Extensions;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;
    using Siemens.Welrator.PlcLanguages.MC7plus;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities;

    internal class PointerComponentsFor : IPointerComponentsFor, IExpanderBase
    {
        /// <summary>
        /// Only tested for FB and SFB in the interface-access overload; any other block class skips
        /// the instance-pointer branch and falls through to the Temp and member-slot handling.
        /// </summary>
        private readonly BlockClass m_BlockClass;
        private readonly IIdentFactoryInternal m_IdentFactory;

        /// <summary>
        /// The block class is stored unchecked; only the ident factory is required, since every
        /// constant and fluent statement is created through it.
        /// </summary>
        public PointerComponentsFor(
            [NotNull] IIdentFactoryInternal identFactoryInternal,
            BlockClass blockClass)
        {
            if (identFactoryInternal == null)
            {
                throw new ArgumentNullException("identFactoryInternal");
            }

            this.m_BlockClass = blockClass;
            this.m_IdentFactory = identFactoryInternal;
        }

        /// <summary>
        /// Callers detect an unsupported operand by the null return, not by an exception.
        /// lStackCopyAllowed is forwarded only to the interface-access overload; the other
        /// overloads never emit a local-stack copy.
        /// </summary>
        public ISequence Expand(
            out IOperand dbNr,
            out IOperand area,
            out IOperand offset,
            [NotNull] IOperand access,
            bool lStackCopyAllowed)
        {
            if (access == null)
            {
                throw new ArgumentNullException("access");
            }

            // Indexed storage is refused before dispatch, so none of the overloads below sees an
            // index on an ISimaticStorage operand.
            if (access is ISimaticStorage &&
                (access as ISimaticStorage).HasIndex != default(HasIndex))
            {
                throw new ArgumentException(
                    "It is not possible to build a pointer to access with index yet");
            }

            // The tests run in a fixed order, so an operand implementing several of these
            // interfaces takes the first matching branch.
            if (access is IInterfaceAccess)
            {
                return this.Expand(out dbNr, out area, out offset, access as IInterfaceAccess, lStackCopyAllowed);
            }

            if (access is IGlobalAccess)
            {
                return this.Expand(out dbNr, out area, out offset, access as IGlobalAccess);
            }

            if (access is IDBBlock)
            {
                return this.Expand(out dbNr, out area, out offset, access as IDBBlock);
            }

            if (access is ISimpleAccess)
            {
                return this.Expand(out dbNr, out area, out offset, access as ISimpleAccess);
            }

            dbNr = null;
            area = null;
            offset = null;
            return null;
        }

        private ISequence Expand(
            out IOperand dbNr,
            out IOperand area,
            out IOperand offset,
            IDBBlock access)
        {
            if (access == null)
            {
                throw new ArgumentNullException("access");
            }

            // The block number becomes a Word constant, the area is the regular encoding of
            // DBOpenRequest and the offset is 0; for example block 5 gives the components (5,
            // DBOpenRequest code, 0) and no statements.
            dbNr = this.CreateConstant((ulong)access.Number, TypeClass.Word);
            area = this.CreateConstant((ulong)Siemens.Welrator.PlcLanguages.MC7plus.AreaExtensions.EncodeRegular(Area.DBOpenRequest), TypeClass.Byte);
            offset = this.CreateConstant(0UL, TypeClass.UDInt);

            return new Sequence(
                null,
                new[] { dbNr, area, offset },
                null);
        }

        private ISequence Expand(
            out IOperand dbNr,
            out IOperand area,
            out IOperand offset,
            [NotNull] IInterfaceAccess interfaceAccess,
            bool lStackCopyAllowed)
        {
            if (interfaceAccess.HasIndex != default(HasIndex))
            {
                throw new ArgumentException(
                    "It is not possible to build a pointer to index access yet");
            }

            var statements = new List<IPlusStatement>();

            // Only FB and SFB blocks address Input, Output, InOut and Static members through a
            // block pointer; for them this branch always returns.
            if (this.m_BlockClass == BlockClass.FB ||
                this.m_BlockClass == BlockClass.SFB)
            {
                if (interfaceAccess.Section == Section.Input ||
                    interfaceAccess.Section == Section.Output ||
                    interfaceAccess.Section == Section.InOut ||
                    interfaceAccess.Section == Section.Static)
                {
                    IMemberLayout memberMemoryLayout = GetMemberMemoryLayout(interfaceAccess);

                    int adjustedSlotNumber;
                    ulong totalOffset;
                    // An InOut member held in a pointer slot already holds its own pointer, so the
                    // member's slot is read and only the relative offset is added; every other
                    // member is reached through the instance pointer plus absolute and relative
                    // offset.
                    if (interfaceAccess.Section == Section.InOut && memberMemoryLayout.SlotType == Location.Pointer)
                    {
                        totalOffset = interfaceAccess.RelOffset;
                        adjustedSlotNumber = memberMemoryLayout.SlotNumber;
                    }
                    else
                    {
                        // For example an Instance-area member with AbsOffset 16 and RelOffset 8
                        // uses slot 2 and a total offset of 24, which takes the offset branch
                        // below.
                        adjustedSlotNumber = GetInstancePointerNr(interfaceAccess.AccessedArea);
                        totalOffset = interfaceAccess.AbsOffset + interfaceAccess.RelOffset;
                    }

                    // With a nonzero offset two statements are needed: operator 422 writes a new
                    // local pointer from the slot's block pointer and the DInt constant, then
                    // operator 109 targets three new locals of 16, 8 and 32 bits with that pointer
                    // as source and ends its lifetime there.
                    if (totalOffset > 0)
                    {
                        INativeIdent loadOffset;
                        statements.Add(
                            this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.
                                    PlusOperator)422)
                                ._Local.Pointer(out loadOffset, 0)
                                ._Block.Pointer(adjustedSlotNumber)
                                ._(TypeClass.DInt)._Const.DInt(totalOffset)
                                ._());

                        statements.Add(
                            this._((PlusOperator)109)
                                ._Local.Slot16(out dbNr, 0)
                                ._Local.Slot8(out area, 0)
                                ._Local.Slot32(out offset, 0)
                                ._(loadOffset, 0).SetEndLifeTimeOf(loadOffset));

                        return new Sequence(statements, new[] { dbNr, area, offset }, null);
                    }

                    // A zero offset needs no intermediate pointer: operator 109 reads the slot's
                    // block pointer directly into the three locals.
                    statements.Add(
                        this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.
                                PlusOperator)109)
                            ._Local.Slot16(out dbNr, 0)
                            ._Local.Slot8(out area, 0)
                            ._Local.Slot32(out offset, 0)
                            ._Block.Pointer(adjustedSlotNumber)
                            ._());

                    return new Sequence(statements, new[] { dbNr, area, offset }, null);
                }
            }

            // Temp members are reached for every block class; all three components are constants,
            // for example AbsOffset 4 and RelOffset 2 give dbNr 0, the stack area code and offset
            // 6, with an empty statement list.
            if (interfaceAccess.Section == Section.Temp)
            {
                dbNr = CreateConstant(0U, TypeClass.Word);
                area =
                    CreateConstant((uint)GetStackArea(interfaceAccess.AccessedArea), TypeClass.Byte);
                offset = CreateConstant(
                    interfaceAccess.AbsOffset + interfaceAccess.RelOffset, TypeClass.UDInt);
                return new Sequence(statements, new[] { dbNr, area, offset }, null);
            }

            // Reached for Input, Output, InOut and Static members of non-FB blocks and for any
            // remaining section; the layout may be null here and is checked before use.
            IMemberLayout memberLayout = GetMemberMemoryLayout(interfaceAccess);
            if (memberLayout != null && memberLayout.SlotType == Location.Pointer)
            {
                // Only RelOffset is added, because the slot itself holds the pointer to the
                // member's data; the two-statement pattern matches the instance-pointer path
                // above.
                if (interfaceAccess.RelOffset > 0)
                {
                    INativeIdent loadOffset;
                    statements.Add(
                        this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)422)
                            ._Local.Pointer(out loadOffset, 0)
                            ._Block.Pointer(memberLayout.SlotNumber)
                            ._(TypeClass.DInt)._Const.DInt(interfaceAccess.RelOffset)
                            ._());

                    statements.Add(
                        this._((PlusOperator)109)
                            ._Local.Slot16(out dbNr, 0)
                            ._Local.Slot8(out area, 0)
                            ._Local.Slot32(out offset, 0)
                            ._(loadOffset, 0).SetEndLifeTimeOf(loadOffset));
                }
                else
                {
                    statements.Add(
                        this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.
                                PlusOperator)109)
                            ._Local.Slot16(out dbNr, 0)
                            ._Local.Slot8(out area, 0)
                            ._Local.Slot32(out offset, 0)
                            ._Block.Pointer(memberLayout.SlotNumber)
                            ._());
                }

                return new Sequence(statements, new[] { dbNr, area, offset }, null);
            }

            // Reached when the member slot is not a pointer slot (or it has no layout), so its
            // address cannot be taken directly. Without permission to copy, or without a layout to
            // copy from, all three outputs are null and the caller gets null instead of a sequence.
            if (lStackCopyAllowed == false || memberLayout == null)
            {
                dbNr = null;
                area = null;
                offset = null;
                return null;
            }

            // Else: the MP points to an AR, so create a L-Stack copy of the access and create a pointer to this copy
            LocalStackStorageType localArea = interfaceAccess.AccessedArea.ToLocalStackStorage();
            // The copy has the member's type and bit size and sits at offset 0 in the local-stack
            // counterpart of the accessed area.
            IInterfaceAccess lStackCopyOfAccess = this.m_IdentFactory.CreateLStackAccess(
                interfaceAccess.Type, interfaceAccess.BitSize, 0U, localArea);

            // The copy instruction follows the type: Bool uses operator 46 with a bit slot, Real
            // and LReal use operator 44 typed DWord or LWord with a real slot, and every other
            // type is chosen by bit size.
            switch (interfaceAccess.Type.TypeClass)
            {
                case TypeClass.Bool:
                    statements.Add(
                        this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)46)
                            ._(lStackCopyOfAccess, 0)
                            ._Block.SlotBit(memberLayout.SlotNumber)
                            ._());
                    break;

                case TypeClass.Real:
                    statements.Add(
                        ((TypeOperand)this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44))
                            ._(TypeClass.DWord)
                            ._(lStackCopyOfAccess, 0)
                            ._Block.SlotReal(memberLayout.SlotNumber)
                            ._());
                    break;

                case TypeClass.LReal:
                    statements.Add(
                        ((TypeOperand)this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44))
                            ._(TypeClass.LWord)
                            ._(lStackCopyOfAccess, 0)
                            ._Block.SlotReal(memberLayout.SlotNumber)
                            ._());
                    break;

                default:
                    uint bitSize = interfaceAccess.BitSize;
                    // Only 8, 16, 32 and 64 bits map to a slot width; any other size, for example
                    // 24, throws InvalidOperationException.
                    switch (bitSize)
                    {
                        case 8:
                            statements.Add(
                                ((TypeOperand)this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44))
                                    ._(TypeClass.Byte)
                                    ._(lStackCopyOfAccess, 0)
                                    ._Block.Slot8(memberLayout.SlotNumber)
                                    ._());
                            break;

                        case 16:
                            statements.Add(
                                ((TypeOperand)this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44))
                                    ._(TypeClass.Word)
                                    ._(lStackCopyOfAccess, 0)
                                    ._Block.Slot16(memberLayout.SlotNumber)
                                    ._());
                            break;

                        case 32:
                            statements.Add(
                                ((TypeOperand)this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44))
                                    ._(TypeClass.DWord)
                                    ._(lStackCopyOfAccess, 0)
                                    ._Block.Slot32(memberLayout.SlotNumber)
                                    ._());
                            break;

                        case 64:
                            statements.Add(
                                ((TypeOperand)this._((Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)44))
                                    ._(TypeClass.LWord)
                                    ._(lStackCopyOfAccess, 0)
                                    ._Block.Slot64(memberLayout.SlotNumber)
                                    ._());
                            break;
                        default:
                            throw new InvalidOperationException(
                                "Not expected BitSize " + interfaceAccess.BitSize);
                    }
                    break;
            }

            // The components describe the copy, not the member's slot, so a pointer built from
            // them addresses the local-stack copy.
            dbNr = CreateConstant(0U, TypeClass.Word);
            area = CreateConstant((uint)GetStackArea(lStackCopyOfAccess.AccessedArea), TypeClass.Byte);
            offset = CreateConstant(lStackCopyOfAccess.AbsOffset, TypeClass.UDInt);

            return new Sequence(statements, new[] { dbNr, area, offset }, null);
        }

        private ISequence Expand(
            out IOperand dbNr,
            out IOperand area,
            out IOperand offset,
            IGlobalAccess globalAccess)
        {
            // The DB number becomes a Word constant and the absolute offset a UDInt; GetDbArea
            // throws ArgumentException for any area other than the three DB areas.
            dbNr = CreateConstant((ulong)globalAccess.DBNumber, TypeClass.Word);
            area = CreateConstant(GetDbArea(globalAccess.AccessedArea), TypeClass.Byte);
            offset = CreateConstant(globalAccess.AbsOffset, TypeClass.UDInt);

            return new Sequence(null, new[] { dbNr, area, offset }, null);
        }

        private ISequence Expand(
            out IOperand dbNr,
            out IOperand area,
            out IOperand offset,
            ISimpleAccess simpleAccess)
        {
            // The area code depends only on the range, and the three call-parameter ranges share
            // code 128; any range not listed yields null outputs and a null sequence.
            if (simpleAccess.Range == OperandRange.CallParameter
                || simpleAccess.Range == OperandRange.CallParameterIncludingTemp
                || simpleAccess.Range == OperandRange.CallParameterIncludingTempAndConstants)
            {
                area = CreateConstant(128UL, TypeClass.Byte);
            }
            else if (simpleAccess.Range == OperandRange.Memory)
            {
                area = CreateConstant(129UL, TypeClass.Byte);
            }
            else if (simpleAccess.Range == OperandRange.Timer)
            {
                area = CreateConstant(130UL, TypeClass.Byte);
            }
            else if (simpleAccess.Range == OperandRange.Counter)
            {
                area = CreateConstant(131UL, TypeClass.Byte);
            }
            else
            {
                dbNr = null;
                area = null;
                offset = null;
                return null;
            }

            // Simple accesses lie in no data block, so the block number is 0.
            dbNr = CreateConstant(0U, TypeClass.Word);
            offset = CreateConstant(simpleAccess.AbsOffset, TypeClass.UDInt);
            return new Sequence(null, new[] { dbNr, area, offset }, null);
        }

        /// <summary>
        /// Starts a fluent builder for a new statement with the given operator; the chained calls
        /// add targets and sources, and the final call yields the value passed to statements.Add.
        /// </summary>
        private RelFlagTypeOperand @_(PlusOperator operation)
        {
            return new RelFlagTypeOperand(this.m_IdentFactory, new PlusStatement(operation));
        }

        /// <summary>
        /// uint arguments widen implicitly to the 64-bit value; the data type alone decides the
        /// constant's width, such as Word, Byte or UDInt.
        /// </summary>
        private IConstant CreateConstant(ulong value, TypeClass type)
        {
            IInitInfo initInfo = new ParserInitInfo();
            initInfo.Value64 = value;
            initInfo.DataType = type;
            return this.m_IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.None);
        }

        /// <summary>
        /// Walks from the access to its declared member's layout; callers on the non-FB path test
        /// the result for null.
        /// </summary>
        private static IMemberLayout GetMemberMemoryLayout(
            IInterfaceAccess interfaceAccess)
        {
            return interfaceAccess.GetMember().MemoryLayout.Member;
        }

        /// <summary>
        /// Accepts only DBGlobal, DBOpenAssociation and DBOpenRequest, returning their regular
        /// encoding; every other area throws ArgumentException.
        /// </summary>
        private static uint GetDbArea(ParameterArea parameterArea)
        {
            Area area = parameterArea.ToArea();
            switch (area)
            {
                case Area.DBGlobal:
                case Area.DBOpenAssociation:
                case Area.DBOpenRequest:
                    return (uint)Siemens.Welrator.PlcLanguages.MC7plus.AreaExtensions.EncodeRegular(area);
                default:
                    throw new ArgumentException("Area unknown");
            }
        }

        /// <summary>
        /// The returned number is used as the block-pointer slot: Instance gives 2, MultiInstance
        /// 3, and every other area 4.
        /// </summary>
        private static int GetInstancePointerNr(ParameterArea area)
        {
            switch (area)
            {
                case ParameterArea.Instance:
                    return 2;

                case ParameterArea.MultiInstance:
                    return 3;

                default:
                    return 4;
            }
        }

        /// <summary>
        /// Type-safe areas map to LocalStackSafe and all others to LocalStack, and the regular
        /// encoding of that area is returned.
        /// </summary>
        private static int GetStackArea(ParameterArea area)
        {
            Area stackArea = PlusExpandUtilities.IsTypeSafe(area) ? Area.LocalStackSafe : Area.LocalStack;
            return Siemens.Welrator.PlcLanguages.MC7plus.AreaExtensions.EncodeRegular(stackArea);
        }
    }
}
