/*
 * Helpers for instructions derived from BaseInstruction. They classify array types, add checks
 * after conversions to TOD and LTOD, size a data block's memory area, address single DTL members,
 * look up explicit converters and build WString byte images. CheckAfterConvert appends its
 * statements to the caller's list, so it must run after the conversion statements it follows.
 * GetDTLCompareOperand turns one operand into an operand for a single DTL member, either as a
 * constant, a member access or a new ident at a fixed bit offset. Apart from GetConvertInfo and
 * GetDTLCompareOperand, which use the compile unit's ident manager and the dependency's ident
 * depository, the methods are static and depend only on their arguments.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using SplAPI = Siemens.Welrator.Lang.API;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    abstract partial class BaseInstruction
    {
        /// <summary>
        /// Classifies a type as not an array, an array with at least one dynamic dimension, or an
        /// array whose dimensions are all fixed; GetArrayKind chooses the value.
        /// </summary>
        protected enum ArrayKind
        {
            None,
            Dynamic,
            Fixed,
            // Name the instructions give.
            NonArray = None
        }

        /// <summary>
        /// Adds statements only when ENO is generated, either explicitly or automatically, and only
        /// for a conversion to TOD or LTOD from one of eight integer or bit-string source types;
        /// any other pair adds nothing. Each added Error_Return_Synchron statement references the
        /// converted destination and a constant of the destination's width, under
        /// Condition.GreaterThanZero. For example, DINT to TOD adds one UDINT statement with the
        /// constant 86400000, while INT to REAL adds none.
        /// </summary>
        private void CheckAfterConvert(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
                                       TypeClass destType,
                                       TypeClass srcType,
                                       IReference destOperandReference,
                                       IReference srcOperandReference)
        {
            IInstructionCompilerStatement compilerStatement = null;

            if (GenerateEno || AutomaticalENOGeneration)
            {
                if ((srcType == TypeClass.LINT)
                    || (srcType == TypeClass.DINT)
                    || (srcType == TypeClass.INT)
                    || (srcType == TypeClass.SINT)
                    || (srcType == TypeClass.ULINT)
                    || (srcType == TypeClass.UDINT)
                    || (srcType == TypeClass.DWORD)
                    || (srcType == TypeClass.LWORD))
                {
                    // LTOD is handled in the ULINT width, both for the statement type and for the
                    // constant.
                    if (destType == TypeClass.LTOD)
                    {
                        compilerStatement = PlusStatementsGenerator
                            .CreateInstructionCompilerStatement(
                                PlusOperator.Error_Return_Synchron);
                        compilerStatement.Condition = Condition.GreaterThanZero;
                        compilerStatement.Types = new[] { TypeClass.ULINT };
                        // The first reference is the converted destination and the second is the
                        // constant; both carry the destination's UId.
                        compilerStatement.AddReference(new InstructionCompilerReference(
                                                           destOperandReference.UId,
                                                           destOperandReference.Operand));
                        compilerStatement.AddReference(new InstructionCompilerReference(
                                                           destOperandReference.UId,
                                                           CreateTempConstantForNumber(86400000000000L, TypeClass.ULINT)));
                        instructionCompilerStatementList.Add(compilerStatement);
                    }
                }

                if ((srcType == TypeClass.LINT)
                    || (srcType == TypeClass.DINT)
                    || (srcType == TypeClass.INT)
                    || (srcType == TypeClass.SINT)
                    || (srcType == TypeClass.ULINT)
                    || (srcType == TypeClass.UDINT)
                    || (srcType == TypeClass.DWORD)
                    || (srcType == TypeClass.LWORD))
                {
                    // TOD uses the UDINT width for both the statement type and the constant.
                    if (destType == TypeClass.TOD)
                    {
                        compilerStatement = PlusStatementsGenerator
                            .CreateInstructionCompilerStatement(
                                PlusOperator.Error_Return_Synchron);
                        compilerStatement.Condition = Condition.GreaterThanZero;
                        compilerStatement.Types = new[] { TypeClass.UDINT };
                        compilerStatement.AddReference(new InstructionCompilerReference(
                                                           destOperandReference.UId,
                                                           destOperandReference.Operand));
                        compilerStatement.AddReference(new InstructionCompilerReference(
                                                           destOperandReference.UId,
                                                           CreateTempConstantForNumber(86400000L, TypeClass.UDINT)));
                        instructionCompilerStatementList.Add(compilerStatement);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the size of the memory area that matches the block's access mode. A block not
        /// restricted to symbolic access gets its classic area size. A symbolic-only block gets the
        /// area of its first member's remanence: retain, volatile, or classic for any other value.
        /// A symbolic-only block whose first root child has no children returns 0. The volatile
        /// size is reduced by VolatileRealmStartOfDataBitoffset; for example, a volatile area of
        /// 800 with a start offset of 32 gives 768. dbRef's operand must be an IDBBlock for the
        /// casts.
        /// </summary>
        private static uint GetDBBitSize(IReference dbRef)
        {
            uint size = 0;

            bool accessOnly = IdentInfo.GetIsBlockSymbolicAccessOnly((IDBBlock)dbRef.Operand);

            var memberDataRoot = ((IDBBlock)dbRef.Operand).GetMemberDataView();
            IBlockMemorySizes blockSizes = memberDataRoot.BlockMemoryLayout.Block;

            if (!accessOnly)
            {
                size = (uint)blockSizes.ClassicAreaSize;
            }
            else if (memberDataRoot.Children[0].Children != null && memberDataRoot.Children[0].Children.Count > 0)
            {
                // Only the first member's remanence decides the area; the other members are not
                // examined.
                IMember member = memberDataRoot.Children[0].Children[0];
                ParameterArea memberRemanence = member.Remanence;

                if (memberRemanence == ParameterArea.Retain)
                {
                    size = (uint)blockSizes.RetainAreaSize;
                }
                else if (memberRemanence == ParameterArea.Volatile)
                {
                    size = (uint)blockSizes.VolatileAreaSize - (uint)blockSizes.VolatileRealmStartOfDataBitoffset;
                }
                else
                {
                    size = (uint)blockSizes.ClassicAreaSize;
                }
            }

            return size;
        }

        /// <summary>
        /// Builds an operand that addresses one DTL member of operand and throws
        /// ArgumentNullException for null. It tries the cases in order. A storage with base access
        /// objects gets a member access by member name. A constant gets a typed temp constant
        /// holding that member's value. Absolute global accesses, interface accesses without access
        /// objects and native L-location idents get a new operand at the member's bit offset. Any
        /// other operand returns null. paramArea affects only the native case; the interface case
        /// overwrites it with the operand's own area.
        /// </summary>
        private IOperand GetDTLCompareOperand(DTLMembers dtlMember, IOperand operand, ParameterArea paramArea)
        {
            if (operand == null)
            {
                throw new ArgumentNullException(nameof(operand));
            }

            // Storage with base access objects is resolved by member name, so no offset is needed.
            if ((operand is ISimaticStorage) && ((operand as ISimaticStorage).BaseAccessObjects != null))
            {
                IIdentManager ident = CompileUnit.Parent.IdentManager as IIdentManager;
                return ident.IdentFactory.GetTempMemberAccess(ident, operand as ISimaticStorage, dtlMember.ToString());
            }

            if (operand is IConstant)
            {
                // The constant is split directly, and each member becomes a fresh temp constant of
                // that member's type.
                S7DateLTime dtlVal = ((IConstant)operand).ConstantValue.DateAndLTimeVal;

                switch (dtlMember)
                {
                    case DTLMembers.Year:
                        return CreateTempConstantForNumber(dtlVal.year, TypeClass.UINT);

                    case DTLMembers.Month:
                        return CreateTempConstantForNumber(dtlVal.month, TypeClass.USINT);

                    case DTLMembers.Day:
                        return CreateTempConstantForNumber(dtlVal.day, TypeClass.USINT);

                    case DTLMembers.Hour:
                        return CreateTempConstantForNumber(dtlVal.hours, TypeClass.USINT);

                    case DTLMembers.Minute:
                        return CreateTempConstantForNumber(dtlVal.minutes, TypeClass.USINT);

                    case DTLMembers.Second:
                        return CreateTempConstantForNumber(dtlVal.seconds, TypeClass.USINT);

                    case DTLMembers.Nanosecond:
                        return CreateTempConstantForNumber(dtlVal.nanoseconds, TypeClass.UDINT);
                }
            }

            // These are the bit offsets of the members within a DTL; for example, Hour lies 40
            // bits after the start. offset stays 0 and typeClass stays VOID for a member that is
            // not listed.
            uint offset = 0;
            TypeClass typeClass = TypeClass.VOID;
            // width is used only by the interface-access case; the absolute-global case uses
            // typeClass instead.
            OperandWidth width = DTLCompareMember.GetDTLMemberType(dtlMember).TypeToWidth();

            switch (dtlMember)
            {
                case DTLMembers.Year:
                    offset = 0;
                    typeClass = TypeClass.UINT;
                    break;

                case DTLMembers.Month:
                    offset = 16;
                    typeClass = TypeClass.USINT;
                    break;

                case DTLMembers.Day:
                    offset = 24;
                    typeClass = TypeClass.USINT;
                    break;

                case DTLMembers.Hour:
                    offset = 40;
                    typeClass = TypeClass.USINT;
                    break;

                case DTLMembers.Minute:
                    offset = 48;
                    typeClass = TypeClass.USINT;
                    break;

                case DTLMembers.Second:
                    offset = 56;
                    typeClass = TypeClass.USINT;
                    break;

                case DTLMembers.Nanosecond:
                    offset = 64;
                    typeClass = TypeClass.UDINT;
                    break;
            }

            // The new access keeps the same DB number and area, moves the offset by the member
            // offset (for example, AbsOffset 128 for Hour gives 168), and uses a type built from
            // typeClass.
            if (operand is IAbsoluteGlobalAccess)
            {
                var absGlobAccess = (operand as IAbsoluteGlobalAccess);
                return m_Dependency.IdentDepository.DepositAbsoluteGlobalAccess(
                    absGlobAccess.DBNumber,
                    absGlobAccess.AbsOffset + offset,
                    SplAPI.TypeSystem.SplTypeCompatibilityWrapperFactory.Instance.CreateType(typeClass, (uint)typeClass.GetRId(false), typeClass.ToString()),
                    absGlobAccess.AccessedArea,
                    typeClass.TypeToBitsize());
            }

            // The interface case is addressed purely by offset; for example, AbsOffset 96 for
            // Month gives 112, read with the member's width.
            if ((operand is IInterfaceAccess) && ((operand as IInterfaceAccess).AccessObjects == null))
            {
                uint initialOffset = (operand as IInterfaceAccess).AbsOffset;
                paramArea = (operand as IInterfaceAccess).AccessedArea;

                return CompileUnit.Parent.IdentManager.IdentFactory.CreateInterfaceAccess(
                    null,
                    initialOffset + offset,
                    width,
                    paramArea);
            }

            // A local native ident is addressed through an indirect ident at the member offset
            // from the operand's RefId.
            if((operand is INativeIdent) && ((INativeIdent)operand).Location == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.L)
            {
                // Whether the indirect access is type safe depends on the paramArea the caller
                // passed in.
                bool typeSafe = PlusExpandUtilities.IsTypeSafe(paramArea);
                var nativeIndirect = CompileUnit.Parent.IdentManager.IdentFactory.CreateNativeIndirect(
                    operand.RefId, offset, false, typeSafe);
                // No need to free the ident (which is fully modelled by offset) because it references a native ident of the underlying operand.
                // But we need the any such operand to be freed in advance (due to backref logic) with respect to the use of the underlying ident.
                CompilerTempIdentProvider.AddIdentToBeFreed(nativeIndirect);
                return nativeIndirect;
            }

            return null;
        }

        /// <summary>
        /// Looks up the converter pair for converting srcType to destType in the explicit
        /// conversion table. Adapters wrap the ident info and the compile unit's ident factory.
        /// What comes back for an unsupported pair is decided by GetPairConverter.
        /// </summary>
        private IConvertInfo GetConvertInfo(TypeClass destType, TypeClass srcType)
        {
            var conversionTable = ExplicitConvertTable.GetTable();
            var converterPair = ConvertHelperBase.GetPairConverter(
                srcType,
                destType,
                conversionTable,
                new IdentInfoAdapter(),
                new IdentFactoryExtensionsAdapter(CompileUnit.Parent.IdentManager.IdentFactory));
            return converterPair;
        }

        /// <summary>
        /// Returns true only when the reference's operand is an internal data block of type
        /// ArrayDB; a null reference or any other operand gives false.
        /// </summary>
        private static bool IsArrayDBOperand(IReference operand)
        {
            if (operand == null)
            {
                return false;
            }

            var dbOperand = operand.Operand as IDBBlockInternal;
            return (dbOperand != null) && dbOperand.TypeOfDB == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.ArrayDB;
        }

        /// <summary>
        /// A null or non-array type gives None. An array gives Fixed unless at least one of its
        /// dimensions is dynamic, in which case it gives Dynamic.
        /// </summary>
        protected static ArrayKind GetArrayKind(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData typeData)
        {
            if ((typeData == null) || !typeData.IsArray)
            {
                return ArrayKind.None;
            }

            if (!TypeDataUtilities.ContainsDynamicDimensions(typeData))
            {
                return ArrayKind.Fixed;
            }

            return ArrayKind.Dynamic;
        }

        /// <summary>
        /// Builds a WString image: a 4-byte header holding two 16-bit values, the maximum length
        /// and then the actual length, followed by UTF-16 characters in the target's byte order.
        /// The image has room for lengthToAllocateAndPad characters; a longer pattern is truncated
        /// and an unused tail stays zero. Example: pattern "AB", length 4, little-endian gives 12
        /// bytes: 04 00 02 00 41 00 42 00 00 00 00 00.
        /// </summary>
        protected static byte[] GetWStringBytes(string pattern, bool targetIsLittle, int lengthToAllocateAndPad)
        {
            // Each character takes 2 bytes, after the 4 header bytes.
            byte[] image = new byte[4 + (2 * lengthToAllocateAndPad)];

            int actualLength = lengthToAllocateAndPad < pattern.Length ? lengthToAllocateAndPad : pattern.Length;

            if (targetIsLittle)
            {
                System.Text.Encoding.Unicode.GetBytes(pattern, 0, actualLength, image, 4);

                // Only the low 16 bits of each length are written into the header.
                image[0] = (byte)(lengthToAllocateAndPad >> 0);
                image[1] = (byte)(lengthToAllocateAndPad >> 8);
                image[2] = (byte)(actualLength >> 0);
                image[3] = (byte)(actualLength >> 8);
            }
            else
            {
                System.Text.Encoding.BigEndianUnicode.GetBytes(pattern, 0, actualLength, image, 4);
                // Big-endian writes the high byte of each length first.
                image[0] = (byte)(lengthToAllocateAndPad >> 8);
                image[1] = (byte)(lengthToAllocateAndPad >> 0);
                image[2] = (byte)(actualLength >> 8);
                image[3] = (byte)(actualLength >> 0);
            }

            return image;
        }
    }
}
