using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class ResolvedSymbolData
    {
        /// <summary>
        /// Bit offsets of each field inside the handle, in bits from its start. They must agree
        /// with the widths used in the constructor. For example, Signature spans bits 0 to 63 and
        /// Area starts at 64.
        /// </summary>
        private enum BitOffsetInResolvedSymbol
        {
            /// <summary>
            /// A 32-bit field, so it occupies bits 160 to 191.
            /// </summary>
            DataType = 160,
            Optimized = 224,
            Signature = 0,
            Area = 64,
            BlockNumber = 80,
            Offset = 96,
            GrantedSize = 128
        }

        /// <summary>
        /// Positions of members among the handle struct's children. Each name is also compared
        /// against the member name.
        /// </summary>
        private enum IndexInResolvedSymbol
        {
            status = 2,
            resolved = 3
        }

        private readonly IIdentFactoryInternal m_IdentFactory;
        private readonly ICompilerTempIdentProvider m_CompilerTempIdentProvider;

        internal int UId { get; }

        internal uint BitSize { get; }

        internal InstructionCompilerReference TemporaryCopyReference { get; }

        internal InstructionCompilerReference DataType { get; }

        internal InstructionCompilerReference Status { get; }

        internal InstructionCompilerReference Resolved { get; }

        internal InstructionCompilerReference Optimized { get; }

        internal InstructionCompilerReference Signature { get; }

        internal InstructionCompilerReference Area { get; }

        internal InstructionCompilerReference BlockNumber { get; }

        internal InstructionCompilerReference Offset { get; }

        internal InstructionCompilerReference GrantedSize { get; }

        /// <summary>
        /// Only false when the symbol is already an Auto-area temp. Callers use it to decide
        /// whether the handle must be copied in and out.
        /// </summary>
        internal bool IsTemporaryCopyNeeded { get; private set; }

        public ResolvedSymbolData(
            IIdentFactoryInternal identFactory,
            ICompilerTempIdentProvider compilerTempIdentProvider,
            IReference resolvedSymbolReference
            )
        {
            m_IdentFactory = identFactory;
            m_CompilerTempIdentProvider = compilerTempIdentProvider;

            IOperand resolvedSymbol = (IOperand)resolvedSymbolReference.Operand;
            UId = resolvedSymbolReference.UId;

            BitSize = resolvedSymbol.BitSize;

            // create reference to the member STATUS in the actual resolved symbol
            Status = GetReferenceForMemberInActualResolvedSymbol(resolvedSymbol, IndexInResolvedSymbol.status);

            // create reference to the member RESOLVED in the actual resolved symbol
            Resolved = GetReferenceForMemberInActualResolvedSymbol(resolvedSymbol, IndexInResolvedSymbol.resolved);

            // create a local temporary copy to write/read the symbol handle.
            // the main purpose is to read/write the symbol handle at a 64-bit boundary
            IInterfaceAccess temporaryLocalCopyOfResolvedSymbol = CreateTemporaryLocalCopy(resolvedSymbol);

            // create reference pointing to the temporary local copy of the resolved symbol
            TemporaryCopyReference = new InstructionCompilerReference(UId, temporaryLocalCopyOfResolvedSymbol);

            // get some infos about the 'storage' of the type HANDLE_ANY_UDT from the temporary local copy
            ParameterArea accessedArea = temporaryLocalCopyOfResolvedSymbol.AccessedArea;
            // The member references below are built from this offset and area, so they address the
            // temporary copy, not the original symbol. The copy must be filled from the original
            // before these members are read.
            uint parentOffset = temporaryLocalCopyOfResolvedSymbol.AbsOffset;

            // create references to all members in the type HANDLE_ANY_UDT
            DataType = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.DataType, OperandWidth.W32);
            Optimized = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.Optimized, OperandWidth.W8);
            Signature = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.Signature, OperandWidth.W64);
            Area = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.Area, OperandWidth.W16);
            // A 16-bit field at bit 80, so it ends before Offset at bit 96.
            BlockNumber = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.BlockNumber, OperandWidth.W16);
            Offset = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.Offset, OperandWidth.W32);
            GrantedSize = CreateMemberReference(parentOffset, accessedArea, BitOffsetInResolvedSymbol.GrantedSize, OperandWidth.W32);
        }

        private IInterfaceAccess CreateTemporaryLocalCopy(IOperand resolvedSymbolOperand)
        {
            IInterfaceAccess interfaceAccess = resolvedSymbolOperand as IInterfaceAccess;
            // A temp variable in the Auto area already lives on the L-stack, so it serves as the
            // copy. No new ident is made and none is registered for release.
            if (interfaceAccess != null && interfaceAccess.Section == Section.Temp && interfaceAccess.AccessedArea == ParameterArea.Auto)
            {
                // nothing to do. The resolved symbol is already a temporary local copy.
                IsTemporaryCopyNeeded = false;
                return interfaceAccess;
            }

            // else: create a temporary local copy on the L-stack and add it to the list of identifiers to be freed after the compiling of an instruction is done
            IsTemporaryCopyNeeded = true;

            ISplSwType operandType = resolvedSymbolOperand.Type;
            // The copy keeps the original's type and bit size so the whole handle can be moved
            // into it in one step.
            IInterfaceAccess temporaryLocalCopyOfResolvedSymbol = m_IdentFactory.CreateLStackAccess(operandType, BitSize, 0u, LocalStackStorageType.Temporary);

            // Registering the ident releases its L-stack space once the instruction has been
            // compiled. Without this the temporary would stay allocated.
            m_CompilerTempIdentProvider.AddIdentToBeFreed(temporaryLocalCopyOfResolvedSymbol);

            return temporaryLocalCopyOfResolvedSymbol;
        }

        /// <summary>
        /// Creates a reference to the member of the type HANDLE_ANY_UDT in the actual resolved symbol
        /// </summary>
        /// <param name="resolvedSymbolOperand">   Operand that represents the actual resolved symbol   </param>
        /// <param name="indexOfMemberToResolve">  Index in 'HANDLE_ANY_UDT' for the member to create a resolve   </param>
        /// <returns>   Reference to the member in the HANDLE_ANY_UDT struct   </returns>
        private InstructionCompilerReference GetReferenceForMemberInActualResolvedSymbol(IOperand resolvedSymbolOperand, IndexInResolvedSymbol indexOfMemberToResolve)
        {
            // get the corresponding member instance from the resolved symbol
            ISimaticStorage iSimaticStorage = resolvedSymbolOperand as ISimaticStorage;
            // Operands that are not ISimaticStorage leave Status and Resolved null. Callers must
            // check for null before using them.
            if (iSimaticStorage != null)
            {
                IMember member = iSimaticStorage.GetMember();
                // Children is looked up by position, so the enum values must match the member
                // order of the symbol's struct type. If Children is null, the result is null and
                // the check below rejects it.
                IMember structMemberInResolvedSymbol = member.Children?[(int)indexOfMemberToResolve];

                // The member's name must equal the enum name exactly, including its lower case
                // ("status", "resolved"). A mismatch means the type layout differs from what the
                // indexes assume.
                if (structMemberInResolvedSymbol == null || !structMemberInResolvedSymbol.Name.Equals(indexOfMemberToResolve.ToString()))
                {
                    throw new System.ArgumentNullException(indexOfMemberToResolve.ToString(), "Expected resolved symbol instance is not correct");
                }

                // create SimaticStorage
                ISimaticStorage resolvedSymbolMember = m_IdentFactory.CreateSimaticStorage(default, structMemberInResolvedSymbol);

                m_CompilerTempIdentProvider.AddIdentToBeFreed(resolvedSymbolMember);

                return new InstructionCompilerReference(UId, resolvedSymbolMember);
            }

            // this can be the case e.g. if the resolved symbol is an array with lower limit !=0. This is currently not supported -> method returns null
            return null;
        }

        /// <summary>
        /// Creates an InstructionCompilerReference to the specified member in a HANDLE_ANY_UDT
        /// </summary>
        /// <param name="parentOffset">           Absolute Offset of the copy of the  HANDLE_ANY_UDT in bit   </param>
        /// <param name="accessedArea">           Area of the copy of the HANDLE_ANY_UDT   </param>
        /// <param name="offsetForMember">        Offset of the Member in the HANDLE_ANY_UDT in bit:
        ///     DataType, Optimized, Signature, Area, BlockNumber, Offset, GrantedSize
        /// </param>
        /// <param name="operandWidthOfMember">   Bit width of the to be accessed member   </param>
        /// <returns>   Reference to a member in type HANDLE_ANY_UDT</returns>
        private InstructionCompilerReference CreateMemberReference(uint parentOffset, ParameterArea accessedArea, BitOffsetInResolvedSymbol offsetForMember, OperandWidth operandWidthOfMember)
        {
            // Member offsets are in bits and relative to the start of the copy. For example, a
            // copy at bit 256 puts DataType at 256 + 160 = 416 and Optimized at 256 + 224 = 480.
            // The addition is unchecked uint arithmetic.
            uint memberOffset = parentOffset + (uint)offsetForMember;
            IInterfaceAccess iSimaticMember = m_IdentFactory.CreateInterfaceAccess(default, memberOffset, operandWidthOfMember, accessedArea);

            // Every member reference is registered for release, just like the copy itself.
            m_CompilerTempIdentProvider.AddIdentToBeFreed(iSimaticMember);

            return new InstructionCompilerReference(UId, iSimaticMember);
        }
    }
}
