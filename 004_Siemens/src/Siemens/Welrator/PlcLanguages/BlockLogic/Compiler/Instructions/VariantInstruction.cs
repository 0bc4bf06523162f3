/*
 * Shared helpers for instruction compilers whose operands can hold any data type. The emitting
 * helpers build IInstructionCompilerStatement objects through PlusStatementsGenerator and append
 * them to a list the caller owns, so a caller composes generated code by calling helpers in the
 * order it must run. Other helpers work at compile time: they resolve type operands and UDT/SDT
 * blocks, compute bit sizes and array sizes, and map STRING/WSTRING RIDs. Several helpers read
 * ActualValues by fixed index, so they depend on the parameter layout of the calling instruction.
 * HandleStringRIDs and GenerateMC7ToHandleStringRIDs apply the same STRING/WSTRING RID ranges, the
 * first on a known value and the second in generated code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Product;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// This base class is used for handling especially Variant instructions which
    /// can handle all datatypes, so that the handling in the instruction compilers can be 
    /// generic.
    /// </summary>
    internal abstract class VariantInstruction : BaseInstruction
    {
        /// <summary>
        /// Maximum String length of the src type operand.
        /// </summary>
        private const uint m_DefaultMaxStringLen = 256u;

        /// <summary>
        ///  NONE-NULL rid for string-type
        /// </summary>
        private const ulong m_StringNNRidLow = 0x20A0000;

        /// <summary>
        /// NONE-NULL rid for string-type
        /// </summary>
        private const ulong m_StringNNRidHigh = 0x20A00FF;

        /// <summary>
        /// simple rid for string, to use them always instead of NONE-NULL
        /// </summary>
        private const ulong m_StringSimpleRid = 0x2000013;

        /// <summary>
        ///  None-NULL rid for WSTring-type
        /// </summary>
        private const ulong m_WStringNNRidLow = 0x20B0000;

        /// <summary>
        /// NONE-NULL rid for WString-type
        /// </summary>
        private const ulong m_WStringNNRidHigh = 0x20BFFFF;

        /// <summary>
        /// simple rid for WString, to use them always instead of NONE-NULL
        /// </summary>
        private const ulong m_WStringSimpleRid = 0x200003E;

        /// <summary>
        /// Create the instruction
        /// </summary>
        /// <param name="dependency">Instruction dependencies</param>
        internal VariantInstruction(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generates Mc7 to check if the type code of an operand is an array type code.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="variantTypeRef"></param>
        protected void GenerateStatementsForArrayCheck(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            InstructionCompilerReference variantTypeRef)
        {
            // Each ANDW here receives the lower bound constant, the tested type reference and the
            // upper bound constant, in that order. This is the same shape
            // GenerateMC7ToHandleStringRIDs uses for its range tests. It is the first of four
            // range tests on variantTypeRef.
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            // Constant references are built with variantTypeRef.UId, so they belong to the same
            // source element as the value being tested.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x2010000,TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x201FFFF,TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // The next three range tests use ORW instead of ANDW, so each is chained onto the
            // earlier result. No statement in this method writes variantTypeRef; it only produces
            // a test result.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x2180000,TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x218FFFF,TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // The third range spans 0x21A0000 to 0x21BFFFF. This range includes the values
            // GenerateMC7pStatementsForStringWStringCheck writes into its type reference.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x21A0000,TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x21BFFFF,TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            // The last range is given as full 32-bit DWORD bounds, unlike the first three ranges,
            // which share the 0x02 high byte.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, (CompilerTempIdentProvider.CreateTempConstant(0x99000000,TypeClass.DWORD))));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, (CompilerTempIdentProvider.CreateTempConstant(0x9FFFFFFF,TypeClass.DWORD))));
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Generates Mc7 to get the immediate type of a type code.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="variantTypeRef"></param>
        protected void GenerateStatementsToGetImmediateType(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            InstructionCompilerReference variantTypeRef)
        {
            // Each of the four blocks below pairs a range test with a conditional LOOP. The LOOP
            // combines variantTypeRef with a constant and writes the result back into
            // variantTypeRef, so the type code is rewritten in place.
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x2010000, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x201FFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // Cond makes this LOOP depend on the preceding range test, so type codes outside the
            // range pass through unchanged.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOOP);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.DWORD
            };
            // variantTypeRef is both the destination and the first source, followed by the mask
            // constant.
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x200FFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // The earlier LOOP may already have rewritten the value, so this test sees the result
            // of the first block. The order of the blocks must therefore be kept.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x2180000, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x218FFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOOP);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.DWORD
            };
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x208FFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // The third block tests the same range as the third test in
            // GenerateStatementsForArrayCheck.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x21A0000, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x21BFFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOOP);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.DWORD
            };
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(variantTypeRef);
            // This mask constant reuses m_WStringNNRidHigh as its value.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_WStringNNRidHigh, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.UDINT
            };
            // The fourth block tests the same full 32-bit range as the last test in
            // GenerateStatementsForArrayCheck.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x99000000, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x9FFFFFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOOP);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[]
            {
                TypeClass.DWORD
            };
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(variantTypeRef);
            // The mask for this last range is a different constant from its bounds. It is applied
            // only when the range test holds.
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x97FFFFFF, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // This final step normalizes non-null STRING and WSTRING RIDs to their simple RIDs. It
            // works on the value already rewritten by the four blocks above.
            GenerateMC7ToHandleStringRIDs(instructionCompilerStatementList, variantTypeRef);
        }

        /// <summary>
        /// Get Array Size
        /// </summary>
        protected uint GetArraySize(IIdent operand)
        {
            // The array's element count and element type class are read from the operand's
            // declaration at compile time; no code is generated.
            int elementsCount;
            TypeClass subtype;
            GetArrayElementNumberAndSubtype(operand, out elementsCount, out subtype);
            // The total size in bits is the element bit length times the element count. For
            // example, an element bit length of 16 with 10 elements gives 160. The product is
            // computed in int and then cast to uint, so under default unchecked arithmetic a
            // negative or overflowing product wraps instead of throwing.
            return (uint) (IdentInfo.BitLength(subtype) * elementsCount);
        }

        /// <summary>
        /// Move or convert the operand into a temporary of the destination type.
        /// </summary>
        protected IReference CheckForImplicitConverts(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference operand, TypeClass destType)
        {
            // This assumes operand.Operand is an IOperand. Otherwise the as-cast yields null, and
            // reading Type throws NullReferenceException.
            TypeClass sourceType = (operand.Operand as IOperand).Type.TypeClass;
            // Only a UDINT destination is handled. Every other destType reaches the
            // NotImplementedException below, whatever the source type is.
            if (destType == TypeClass.UDINT)
            {
                // DWORD and UDINT sources are only moved, with the move typed as DWORD, so no
                // conversion statement is generated for them.
                if (sourceType == TypeClass.DWORD || sourceType == TypeClass.UDINT)
                {
                    // GetNativeRef with the operand's UId yields a UDINT temporary. The caller
                    // uses this returned reference in place of the original operand.
                    IReference movedRef = CompilerTempIdentProvider.GetNativeRef(operand.UId, TypeClass.UDINT);
                    GenerateMove(instructionCompilerStatementList, TypeClass.DWORD, movedRef, operand, true);
                    return movedRef;
                }
                IReference convertedRef = CompilerTempIdentProvider.GetNativeRef(operand.UId, TypeClass.UDINT);
                // All other source types are converted into the UDINT temporary, with the source
                // type first passed through PlusExpandUtilities.GetOrderedType.
                GenerateConvert(instructionCompilerStatementList, TypeClass.UDINT, PlusExpandUtilities.GetOrderedType(sourceType), convertedRef, operand, true, false);
                return convertedRef;
            }
            throw new NotImplementedException("Implicit convert not implemented");
        }

        /// <summary>
        /// Get type e.g BOOL, INT or operand of a TypeOperand
        /// </summary>
        protected ISplSwType GetTypeForSrcOrDestTypeOperand(IOperand operand, out IIECPLObject sdtOrUdt)
        {
            sdtOrUdt = null;
            // This branch handles operands that name a type directly: TYPE constants, block
            // accesses, direct types and type operands. Each kind takes its type name from a
            // different source below.
            if (operand is IConstant && operand.Type.TypeClass == TypeClass.TYPE
                || operand is IBlockAccess || operand is IDirectType || operand is ITypeOperand)
            {
                string typeString = String.Empty;
                if (operand is IConstant)
                {
                    // A TYPE constant carries its type name as symbolic constant text.
                    typeString = (operand as IConstant).ConstantValue.SymbolicConstantString;
                }
                else if (operand is IDirectType || operand is ITypeOperand)
                {
                    typeString = (operand as IIdent).Name;
                }
                else
                {
                    // Block accesses use the name of their first base access object, so
                    // BaseAccessObjects must have at least one entry.
                    typeString = (operand as ISimaticStorage).BaseAccessObjects[0].Name;
                }
                // One quote character is stripped at each end, so "MyUdt" becomes MyUdt. A name
                // quoted on one side only loses just that quote.
                if (typeString.StartsWith("\""))
                {
                    typeString = typeString.Remove(0, 1);
                }
                if (typeString.EndsWith("\""))
                {
                    typeString = typeString.Remove(typeString.Length - 1, 1);
                }
                // A name that is not an elementary type gives TypeClass.None. It is then treated,
                // like struct types, as a data type name to look up.
                TypeClass typeClassForSrcOrDestType = OperandTypeUtilites.AsOperandType(typeString);
                if (typeClassForSrcOrDestType == TypeClass.None || IsStructDataType(typeClassForSrcOrDestType))
                {
                    return GetTypeForUDTSDT(typeString, typeClassForSrcOrDestType, out sdtOrUdt);
                }
                else
                {
                    // Elementary types are mapped to their non-array RID and wrapped by
                    // GetSplType, using the type class name as the type name.
                    int rid = PlusExpandUtilities.SimpleTypeToRid(typeClassForSrcOrDestType, false);
                    return GetSplType(rid, typeClassForSrcOrDestType, typeClassForSrcOrDestType.ToString());
                }
            }
            else if (IsSrcOrDestTypeOperandDataTypeAccess(operand))
            {
                // Data type accesses, meaning storages with more than one base access object, are
                // looked up by the first base access name with no type class hint.
                return GetTypeForUDTSDT((operand as ISimaticStorage).BaseAccessObjects[0].Name, TypeClass.None, out sdtOrUdt);
            }
            else if (operand.Type.TypeClass == TypeClass.SDT || operand.Type.TypeClass == TypeClass.ANY 
                || operand.Type.TypeClass == TypeClass.POINTER || operand.Type.TypeClass == TypeClass.VARIANT)
            {
                // For SDT, ANY, POINTER and VARIANT operands, the lookup only fills sdtOrUdt. The
                // type returned by GetTypeForUDTSDT is dropped, and operand.Type is returned
                // below.
                if (operand is ISimaticStorage && (operand as ISimaticStorage).BaseAccessObjects.Length > 0)
                {
                    GetTypeForUDTSDT((operand as ISimaticStorage).BaseAccessObjects[0].Name, TypeClass.None, out sdtOrUdt);
                }                
            }

            // This is the fallback for all other operands. It is also the result of the
            // SDT/ANY/POINTER/VARIANT branch.
            return operand.Type;
        }

        /// <summary>
        /// Get BitSize  e.g BOOL, INT or operand of a TypeOperand
        /// </summary>
        /// <remarks>
        /// Be careful: For UDT/SDT BitSize is not usefull. Class- or NENA size to be used here!
        /// Also Bitsize of STRING is 0, because no BOOL can be written. But Classic Size is important. 
        /// </remarks>
        protected uint GetBitSizeForSrcOrDestTypeOperand(IOperand operand)
        {
            IIECPLObject sdtOrUdt;
            // The type and any found block both come from GetTypeForSrcOrDestTypeOperand, so its
            // operand rules decide which size rule applies here.
            ISplSwType splType = GetTypeForSrcOrDestTypeOperand(operand, out sdtOrUdt);
            // A found block is enough to take this path, whatever type class the returned type
            // has.
            if (splType.TypeClass == TypeClass.SDT || splType.TypeClass == TypeClass.ANY 
                || splType.TypeClass == TypeClass.POINTER || splType.TypeClass == TypeClass.VARIANT 
                || sdtOrUdt != null)
            {
                // Without a block, SDT, ANY, POINTER and VARIANT fall back to the bit length of
                // their own type class.
                if (sdtOrUdt == null)
                {
                    return (uint)IdentInfo.BitLength(splType.TypeClass);
                }
                //Max(Classic-Size,NENA-Size);
                return Math.Max(GetClassicSizeForSDTUDT(sdtOrUdt), GetNenaSizeForSDTUDT(sdtOrUdt));
            }
            else if (splType.TypeClass == TypeClass.STRING)
            {
                // STRING is sized as 256 bytes (256 times 8 gives 2048 bits), matching
                // m_DefaultMaxStringLen. Its type class bit length is not used here.
                return 2048u;
            }
            else if (splType.TypeClass == TypeClass.WSTRING)
            {
                // WSTRING gets twice the STRING size, 4096 bits.
                return 4096u;
            }
            else
            {
                // Every other elementary type uses the bit length of its type class.
                return (uint)IdentInfo.BitLength(splType.TypeClass);
            }
        }

        /// <summary>
        /// get Classic Size for sdt/udt
        /// </summary>
        protected uint GetClassicSizeForSDTUDT(IIECPLObject sdtOrUdt)
        {
            // This requires the block to expose a block interface with a memory layout. It returns
            // the padded bit size of the Classic layout.
            IBlockMemoryLayout sdtLayout = sdtOrUdt.BlockInterface.BlockMemoryLayout;
            return (uint)sdtLayout.Datatype.GetSize(MemoryLayoutKind.Classic).PaddedBitSize;
        }

        /// <summary>
        /// Get NeNa-Size for sdt/udt
        /// </summary>
        protected uint GetNenaSizeForSDTUDT(IIECPLObject sdtOrUdt)
        {
            // This is the same as GetClassicSizeForSDTUDT, but for the NENA layout.
            // GetBitSizeForSrcOrDestTypeOperand takes the larger of the two sizes.
            IBlockMemoryLayout sdtLayout = sdtOrUdt.BlockInterface.BlockMemoryLayout;
            return (uint)sdtLayout.Datatype.GetSize(MemoryLayoutKind.NENA).PaddedBitSize;
        }

        /// <summary>
        /// Get operand bit size from operand read access.
        /// </summary>
        /// <param name="operand">Operand</param>
        /// <returns>Operand bit size in bits</returns>
        protected uint GetOperandBitSize(ISimaticStorage operand)
        {
            // This returns the storage's own BitSize unchanged, as a compile-time value.
            return operand.BitSize;
        }

        /// <summary>
        /// Gets the BitSize of the element type of the given Array.
        /// </summary>
        protected uint GetOperandBitSizeOfArrayElement(ISimaticStorage arrayOperand)
        {
            // The element size comes from the member's memory layout entry, not from the BitSize
            // of the array storage.
            IMember member = arrayOperand.GetMember();
            return (uint)member.MemoryLayout.Member.ElementSize;
        }

        /// <summary>
        /// Check if the type operand source value is a data type.
        /// </summary>
        protected bool IsSrcOrDestTypeOperandDataTypeAccess(IIdent operand)
        {
            // More than one base access object marks a data type access. A null list or a
            // single-entry list returns false, and the null check runs before Length is read.
            return operand is ISimaticStorage && (operand as ISimaticStorage).BaseAccessObjects != null
                                              && (operand as ISimaticStorage).BaseAccessObjects.Length > 1;
        }

        /// <summary>
        /// Add an sequence (provided as statement lists) using a selector operand.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="selector"></param>
        /// <param name="trueSeq"></param>
        /// <param name="falseSeq"></param>
        protected void AddMC7pSeqUsingSelector(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference selector, IList<IInstructionCompilerStatement> trueSeq,
            IList<IInstructionCompilerStatement> falseSeq)
        {
            // Each call creates its own true and end labels, so several uses in one list do not
            // share jump targets.
            ILabel trueLabel = CompilerTempIdentProvider.CreateTempLabel();
            InstructionCompilerReference trueLabelRef = new InstructionCompilerReference(selector.UId, trueLabel);
            ILabel endLabel = CompilerTempIdentProvider.CreateTempLabel();
            InstructionCompilerReference endLabelRef = new InstructionCompilerReference(selector.UId, endLabel);

            // The generated layout is: jump on the selector to the true label, the false sequence,
            // a jump to the end, the true label, the true sequence, then the end label. The false
            // sequence therefore runs directly after the conditional jump.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP_DISTANCE);
            instructionCompilerStatement.AddReference(selector);
            instructionCompilerStatement.AddReference(trueLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            // The statement objects of falseSeq and trueSeq are appended as they are, not copied.
            // Appending the same sequence twice would put the same objects into the list twice.
            foreach (IInstructionCompilerStatement falseSeqStatement in falseSeq)
            {
                instructionCompilerStatementList.Add(falseSeqStatement);
            }

            // This jump skips the true sequence after the false sequence ends, so only one of the
            // two sequences runs.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JN);
            instructionCompilerStatement.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            instructionCompilerStatement.AddReference(trueLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            foreach (IInstructionCompilerStatement trueSeqStatement in trueSeq)
            {
                instructionCompilerStatementList.Add(trueSeqStatement);
            }

            // The end label closes the construct; both paths continue with whatever the caller
            // appends next.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            instructionCompilerStatement.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// depending on a boolean variant, execute different instructions.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="variant"></param>
        /// <param name="variantIsClassicSeq">VARIANT is CLASSIC</param>
        /// <param name="variantIsTypeSafeSeq">VARIANT is NENA</param>
        protected void AddMC7pSeqDependentOnVariant(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference variant, IList<IInstructionCompilerStatement> variantIsClassicSeq,
            IList<IInstructionCompilerStatement> variantIsTypeSafeSeq)
        {
            // varIsClassicRef is a BOOL temp keyed on the variant's UId. It becomes the selector
            // passed to AddMC7pSeqUsingSelector below.
            IReference varIsClassicRef = CompilerTempIdentProvider.GetNativeRef(variant.UId, TypeClass.BOOL);
            // constZeroRef is a BOOL temp keyed on UId 0. It is first assigned and then used as
            // the comparison value for EQI.
            IReference constZeroRef = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.BOOL);
            // The four statements must stay in this order. The zero temp is assigned, the
            // variant's realm is tested with A_REALM, that result is stored into varIsClassicRef,
            // and then EQI compares against the zero temp before the selection.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            instructionCompilerStatement.AddReference(constZeroRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //= #ConstZero

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.A_REALM);
            instructionCompilerStatement.AddReference(variant);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //A #Variant

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            instructionCompilerStatement.AddReference(varIsClassicRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //= #VarIsClassic

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQI);
            instructionCompilerStatement.AddReference(constZeroRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //EQI #ConstZero

            // When varIsClassicRef is set, the code jumps to variantIsClassicSeq. Otherwise
            // variantIsTypeSafeSeq runs, following the true/false order of
            // AddMC7pSeqUsingSelector.
            AddMC7pSeqUsingSelector(instructionCompilerStatementList, varIsClassicRef, variantIsClassicSeq, variantIsTypeSafeSeq);
        }

        /// <summary>
        /// Check the operands if one is a NULL constant. If an NULL exists return false else return true to handle the instrucion
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="indexes"></param>
        /// <returns>False if one of the Operands is a NULL constant</returns>
        protected bool CheckParameters(IList<IInstructionCompilerStatement> instructionCompilerStatementList, params int[] indexes)
        {
            // indexes are positions into ActualValues. With no indexes, the method returns true
            // without checking anything.
            foreach (int index in indexes)
            {
                IReference parameter = ActualValues[index];
                // Only operands that are IOperand are tested. The first NULL constant found ends
                // the loop with false.
                if (parameter.Operand is IOperand && IsOperandNULLConstant(parameter.Operand as IOperand))
                {
                    // When ENO is generated, one NOP is appended before returning false. Otherwise
                    // nothing is added to the list.
                    if (GenerateEno || AutomaticalENOGeneration)
                    {
                        IInstructionCompilerStatement instructionCompilerStatement =
                            PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOP);
                        instructionCompilerStatementList.Add(instructionCompilerStatement);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Generate MC7 Plus for setting a mdi pointer with a certain type.
        /// The pointer is set to DIR_DB and the mdi-RID is changed to the parameter type.
        /// e.g. pointer to DIR_DB + mdi-RID of ANY or STRING
        /// </summary>
        protected void SetPointerType(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference pointer,
            TypeClass type, bool isArray = false)
        {
            // The RID comes from SimpleTypeToRid for the type and the isArray flag. It is stored
            // as a DWORD constant tied to the pointer's UId.
            IConstant constant = CompilerTempIdentProvider.CreateTempConstant(
                (ulong)PlusExpandUtilities.SimpleTypeToRid(type, isArray), TypeClass.DWORD);
            IReference constantRef = new InstructionCompilerReference(pointer.UId, constant);

            // PTR_31_BIT receives the pointer and then the RID constant. The other overload emits
            // the same statement from a raw RID.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PTR_31_BIT);
            instructionCompilerStatement.AddReference(pointer);
            instructionCompilerStatement.AddReference(constantRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Generate MC7 Plus for setting a mdi pointer with a certain type.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="pointer">RID to determine type</param>
        /// <param name="rid"></param>
        protected void SetPointerType(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference pointer,
            int rid)
        {
            // The int RID is cast to UInt64, so a negative value would sign-extend into a very
            // large DWORD constant.
            IConstant constant = CompilerTempIdentProvider.CreateTempConstant((UInt64)rid, TypeClass.DWORD);
            IReference constantRef = new InstructionCompilerReference(pointer.UId, constant);

            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PTR_31_BIT);
            instructionCompilerStatement.AddReference(pointer);
            instructionCompilerStatement.AddReference(constantRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Generate MC7 to check the type code of a variant or pointer variable.
        /// If it does NOT match jump to jumpLabel
        /// </summary>
        protected void GenerateMC7pToCheckTypeCode(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference maskedRef, IReference maskedConstRef, IReference typeRef, IReference src1,
            IReference typeConstRef, IReference jumpLabelRef, bool orCond)
        {
            // This overload emits three statements. A masked compare sets the RLO, a conditional
            // OR of src1 with the type constant is written into typeRef, and a jump goes to
            // jumpLabelRef when the result is not set.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            instructionCompilerStatement.Condition = Condition.RLO;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(maskedRef);
            instructionCompilerStatement.AddReference(maskedConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //AND    #Masked  #KF_RealmMask

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORD);
            // orCond lets the caller choose whether the OR depends on the preceding compare.
            instructionCompilerStatement.Cond = orCond;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(typeRef);
            instructionCompilerStatement.AddReference(src1);
            instructionCompilerStatement.AddReference(typeConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //OR     #AType   #Src1     #KF_TYPE_SYMBOL_TYPE

            // Negated is set to false explicitly, so the jump uses the plain JN sense.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JN);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Negated = false;
            instructionCompilerStatement.AddReference(jumpLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //JN     #EXIT
        }

        /// <summary>
        /// Generate MC7 to check the type code of a variant or pointer variable.
        /// If it does NOT match jump to jumpLabel
        /// </summary>
        protected void GenerateMC7pToCheckTypeCode(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference pointerRef, IReference maskedRef, IReference maskedConstRef, IReference typeRef,
            IReference typeConstRef, IReference jumpLabelRef)
        {
            // Unlike the other overload, this one reads the type code through pointerRef instead
            // of taking a src1 reference.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            instructionCompilerStatement.Condition = Condition.RLO;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(maskedRef);
            instructionCompilerStatement.AddReference(maskedConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //AND    #Masked  #KF_RealmMask

            // This is an indirect reference through pointerRef with width 48 and the flag set to
            // true, as shown in the inline comment of the load.
            IReference indirectPtrRef = VariantOrPointerToNativeIndirect(pointerRef, 48u, true);
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.UDINT, TypeClass.UINT };
            instructionCompilerStatement.AddReference(typeRef);
            instructionCompilerStatement.AddReference(indirectPtrRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //L      #AType   #L[&DEST[48]]?48@VARIANT : ~48

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORD);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            // typeRef is both the destination and the first operand, so the loaded value is ORed
            // with the type constant in place.
            instructionCompilerStatement.AddReference(typeRef);
            instructionCompilerStatement.AddReference(typeRef);
            instructionCompilerStatement.AddReference(typeConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //OR     #AType   #AType #KF_TYPE_SYMBOL_TYPE

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JN);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.AddReference(jumpLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //JN     #EXIT
        }

        /// <summary>
        /// Generate MC7 to set area- and pointer-database area and MDI size. 
        /// </summary>
        protected void GenerateMC7pToSetAreaAndSize(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference realmRef, IReference realmConstRef, IReference areaRef, IReference areaConstRef,
            IReference sizeRef, IReference newSizeRef, IReference jumpLabelRef)
        {
            // The area and size moves are conditional on this masked compare. The final JN jumps
            // to jumpLabelRef when the compare fails, so both writes happen together or not at
            // all.
            IInstructionCompilerStatement instructionCompilerStatement = 
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            instructionCompilerStatement.Condition = Condition.RLO;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(realmRef);
            instructionCompilerStatement.AddReference(realmConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);           //AND    #RealmSrc  #KF_RealmMask

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Cond = true;
            // The area is moved as a BYTE, while the size below is moved as a DWORD.
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.BYTE };
            instructionCompilerStatement.AddReference(areaRef);
            instructionCompilerStatement.AddReference(areaConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //MOVE_B #AreaDest #KF_AreaMask

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(sizeRef);
            instructionCompilerStatement.AddReference(newSizeRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //MOVE_B #SizeDest #SizeMask

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JN);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.AddReference(jumpLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //JN     #EXIT
        }

        /// <summary>
        /// Generate MC7 to set area- and MDI pointer-database area relative to given pointer.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="areaRef"></param>
        /// <param name="areaConstRef"></param>
        /// <param name="pointerRef"></param>
        /// <param name="inRef"></param>
        /// <param name="lenRef"></param>
        protected void GenerateMC7pToSetAreaAndCreatePointer(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference areaRef, IReference areaConstRef, IReference pointerRef, IReference inRef,
            IReference lenRef)
        {
            // This area move has no Cond flag, so unlike GenerateMC7pToSetAreaAndSize it is
            // emitted as a plain move.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.BYTE };
            instructionCompilerStatement.AddReference(areaRef);
            instructionCompilerStatement.AddReference(areaConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //MOVE_B #AreaDest #KF_AreaMask

            // The offset is zero, so the built pointer addresses the start of the area given by
            // inRef and areaRef.
            IConstant offsetZeroConstant = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.DWORD);
            IReference zeroOffsetRef = new InstructionCompilerReference(pointerRef.UId, offsetZeroConstant);
            // TYPE_XX receives the pointer, the DB number, the area and the offset, in this order.
            // The inline comments name each slot.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TYPE_XX);
            instructionCompilerStatement.AddReference(pointerRef);              //Pointer: Area
            instructionCompilerStatement.AddReference(inRef);                   //Pointer: DBNo
            instructionCompilerStatement.AddReference(areaRef);                 //Area
            instructionCompilerStatement.AddReference(zeroOffsetRef);           //Pointer's: Offset
            instructionCompilerStatementList.Add(instructionCompilerStatement); //TXXX   #EXIT   #Area   #Pointer

            // DEREF_X44 reads through the pointer just built into lenRef, so the TYPE_XX statement
            // must come first.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.DEREF_X44);
            instructionCompilerStatement.AddReference(lenRef);                  //Len
            instructionCompilerStatement.AddReference(pointerRef);              //Pointer
            instructionCompilerStatementList.Add(instructionCompilerStatement); //DEREF_X44#Len  #Pointer
        }

        /// <summary>
        /// Generate MC7 to set the area-specific DB Number.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="dbPtrRef"></param>
        /// <param name="dbNo"></param>
        /// <param name="area"></param>
        /// <param name="offset"></param>
        protected void GenerateMC7pToGetDBNumber(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference dbPtrRef, IReference dbNo, IReference area, IReference offset)
        {
            //Area specific Database
            IReference tempDBPtrRef =
                CompilerTempIdentProvider.GetTempPtrRef(dbPtrRef.UId, OperandScope.Temporary, -1);
            // A temporary pointer, not dbPtrRef itself, is built from dbNo, area and offset.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TYPE_XX);
            instructionCompilerStatement.AddReference(tempDBPtrRef);            
            instructionCompilerStatement.AddReference(dbNo);                    
            instructionCompilerStatement.AddReference(area);                    
            instructionCompilerStatement.AddReference(offset);        
            instructionCompilerStatementList.Add(instructionCompilerStatement); //TXXX   #EXIT   #Area   #Pointer

            // LD_SA_DBNO takes the temporary pointer and writes into dbPtrRef, so dbPtrRef is
            // written only by this second statement.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LD_SA_DBNO);
            instructionCompilerStatement.AddReference(dbPtrRef);
            instructionCompilerStatement.AddReference(tempDBPtrRef);            
            instructionCompilerStatementList.Add(instructionCompilerStatement); //LD_SA_DBNO #EXIT   #Pointer
        }

        /// <summary>
        /// Generate MC7 to check if the length is truncated and if so set the new length.
        /// </summary>
        protected void GenerateMC7pToCheckLenAndSetSize(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference lenRef, IReference lenConstRef, IReference sizeRef, IReference jumpLabelRef)
        {
            // lenConstRef is used twice: as the comparison value for lenRef, and as the new size
            // written to sizeRef when the compare holds.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            instructionCompilerStatement.Condition = Condition.RLO;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.UDINT };
            instructionCompilerStatement.AddReference(lenRef);
            instructionCompilerStatement.AddReference(lenConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //AND    #Length  #KF_LengthMask

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(sizeRef);
            instructionCompilerStatement.AddReference(lenConstRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //MOVE_B #SizeDest #KF_LengthMask

            // When the compare result is not set, the code jumps to jumpLabelRef; otherwise it
            // continues with the size already written.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JN);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.AddReference(jumpLabelRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //JN     #EXIT
        }

        /// <summary>
        /// Get the variant of the parameter varef. If this parameter is not a variant, move the pointer to a VARIANT.
        /// </summary>
        protected void VarefToVariant(IList<IInstructionCompilerStatement> instructionCompilerStatementList, bool write)
        {
            // This assumes CompileUnit.Parent is an IIECPLObject; the cast throws
            // InvalidCastException otherwise.
            IIdentManager identManager = ((IIECPLObject)CompileUnit.Parent).IdentManager as IIdentManager;
            // ActualValues[0] is the VARREF parameter. The member accesses below read its RID,
            // DB_NUMBER, AREA, OFFSET and LENGTH parts by name.
            ISimaticStorageExtended operand = ActualValues[0].Operand as ISimaticStorageExtended;

            ISimaticStorage identTypeCode =
                identManager.IdentFactory.GetTempMemberAccess(identManager, operand, "RID");
            ISimaticStorage identDBNo =
                identManager.IdentFactory.GetTempMemberAccess(identManager, operand, "DB_NUMBER");
            ISimaticStorage identArea =
                    identManager.IdentFactory.GetTempMemberAccess(identManager, operand, "AREA");
            ISimaticStorage identOffset =
                        identManager.IdentFactory.GetTempMemberAccess(identManager, operand, "OFFSET");
            ISimaticStorage identLenBit =
                        identManager.IdentFactory.GetTempMemberAccess(identManager, operand, "LENGTH");

            // For array access on VARREFs
            var arrayIndexRef = ActualValues[0] as InstructionCompilerReference;
            // Each member reference copies the array index references of ActualValues[0], so for
            // an indexed VARREF the members of the same element are accessed. If ActualValues[0]
            // is not an InstructionCompilerReference, the indices stay null.
            InstructionCompilerReference refOfTypeCode = new InstructionCompilerReference(ActualValues[0].UId, identTypeCode) { ArrayIndexReferences = arrayIndexRef?.ArrayIndexReferences };
            InstructionCompilerReference refOfDBNo = new InstructionCompilerReference(ActualValues[0].UId, identDBNo) { ArrayIndexReferences = arrayIndexRef?.ArrayIndexReferences };
            InstructionCompilerReference refOfArea = new InstructionCompilerReference(ActualValues[0].UId, identArea) { ArrayIndexReferences = arrayIndexRef?.ArrayIndexReferences };
            InstructionCompilerReference refOfOffset = new InstructionCompilerReference(ActualValues[0].UId, identOffset) { ArrayIndexReferences = arrayIndexRef?.ArrayIndexReferences };
            InstructionCompilerReference refOfLengthBit = new InstructionCompilerReference(ActualValues[0].UId, identLenBit) { ArrayIndexReferences = arrayIndexRef?.ArrayIndexReferences };

            // CLR starts the sequence before the variant is assembled from the VARREF parts.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CLR);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //CLR 
            
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TYPE_RV);
            // write is passed on to TYPE_RV, so the caller chooses between read and write access
            // for the resulting variant.
            instructionCompilerStatement.Write = write;
            // ActualValues[1] is the target variant. It receives the DB number, area, offset and
            // length here, and its type code in the PTR_31_BIT that follows.
            instructionCompilerStatement.AddReference(ActualValues[1]);         //VariantType
            instructionCompilerStatement.AddReference(refOfDBNo);               //DBNo
            instructionCompilerStatement.AddReference(refOfArea);               //Area
            instructionCompilerStatement.AddReference(refOfOffset);             //Offset
            instructionCompilerStatement.AddReference(refOfLengthBit);          //isBase
            instructionCompilerStatementList.Add(instructionCompilerStatement); //TRV   #Vartype    #DBNo, #Area, #Offset,#isBase  

            // The RID member is set as the variant's type code after TYPE_RV. This mirrors
            // SetPointerType, but with a value read at runtime instead of a constant.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PTR_31_BIT);
            instructionCompilerStatement.AddReference(ActualValues[1]);         //VariantType
            instructionCompilerStatement.AddReference(refOfTypeCode);           //TypeCode
            instructionCompilerStatementList.Add(instructionCompilerStatement); //#Vartype    #TypeCode       
        }

        /// <summary>
        /// Generate MC7 to compare a given variable with an given RID. 
        /// </summary>
        protected void GenerateMC7pToCompareVariantTypeWithRid(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference variantRef, IReference ridRef, Condition cond, bool stringOrWstringRid)
        {
            IReference typeCodeInTemp;
            IInstructionCompilerStatement instructionCompilerStatement;

            // A VARREF must first have its type code loaded into a DWORD temp with LAR1. All other
            // operands are compared directly.
            if ((variantRef.Operand as IOperand).Type.TypeClass == TypeClass.VARREF)
            {
                typeCodeInTemp = CompilerTempIdentProvider.GetNativeRef(variantRef.UId, TypeClass.DWORD);
                // The temp's UId is set to the variant's UId explicitly after it is created.
                typeCodeInTemp.UId = variantRef.UId;

                instructionCompilerStatement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LAR1);
                instructionCompilerStatement.AddReference(typeCodeInTemp);       //Temp-Reference
                instructionCompilerStatement.AddReference(variantRef);           //Variant
                instructionCompilerStatementList.Add(instructionCompilerStatement);             //LAR1   #TypeCodeInTemp   #variantRef
            }
            else
            {
                // No copy is made here, so the string RID handling below rewrites the caller's
                // variantRef itself in the generated code.
                typeCodeInTemp = variantRef;
            }

            // handle the string-wstring RIDs
            if(stringOrWstringRid)
                GenerateMC7ToHandleStringRIDs(instructionCompilerStatementList, typeCodeInTemp);

            //Variant is a variant, so check the type of the variant
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            // cond selects the comparison ANDD performs between the type code and ridRef.
            instructionCompilerStatement.Types = new TypeClass[]{TypeClass.DWORD};
            instructionCompilerStatement.Condition = cond;
            instructionCompilerStatement.AddReference(typeCodeInTemp);//Rid or #RidType
            instructionCompilerStatement.AddReference(ridRef);
            instructionCompilerStatementList.Add(instructionCompilerStatement);             //Compare    Rid or #RidType     #RidType or BLKSIZE(DINT)  (Condition cond)

            // When the instruction has a third actual parameter, the comparison result is assigned
            // to it as the output value.
            if (ActualValues.Count > 2)
            {
                instructionCompilerStatement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
                instructionCompilerStatement.AddReference(ActualValues[2]); //OutValue
                instructionCompilerStatementList.Add(instructionCompilerStatement); //=    #Outvalue
            }
        }

        /// <summary>
        /// Generate MC7 to get for STRING 0x20A00nn or WSTRING 0x20Bnnnn the simple rid.
        /// </summary>
        protected void GenerateMC7ToHandleStringRIDs(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference variantTypeRef)
        {
            // This is the generated counterpart of HandleStringRIDs. Each range test on
            // variantTypeRef is followed by a conditional MOVE_B that replaces an in-range value
            // with the simple RID.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.UDINT };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_StringNNRidLow, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_StringNNRidHigh, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // For example, a type code 0x20A0010 lies within 0x20A0000 to 0x20A00FF and is
            // overwritten with 0x2000013.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_StringSimpleRid, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // The WSTRING test runs after the STRING rewrite. A rewritten 0x2000013 lies outside
            // 0x20B0000 to 0x20BFFFF, so it is not changed a second time.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDW);
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.UDINT };
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_WStringNNRidLow, TypeClass.DWORD)));
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_WStringNNRidHigh, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // An in-range WSTRING code such as 0x20B1234 is overwritten with 0x200003E.
            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Cond = true;
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.DWORD };
            instructionCompilerStatement.AddReference(variantTypeRef);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(variantTypeRef.UId, CompilerTempIdentProvider.CreateTempConstant(m_WStringSimpleRid, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Handle string- wstring RIDs:
        /// STRING &gt;= 0x020A0000 and &lt;= 0x020A00FF should be 0x02000013
        /// WSTRING &gt;= 0x020B0000 and &lt;= 0x020BFFFF should be 0x0200003E
        /// </summary>
        /// <param name="rid">RID</param>
        /// <param name="stringOrWstringRid">STRING or WSTRING RID flag</param>
        /// <returns>New RID</returns>
        protected ulong HandleStringRIDs(ulong rid, out bool stringOrWstringRid)
        {
            // The flag tells the caller whether the RID was replaced. It matches the
            // stringOrWstringRid argument that GenerateMC7pToCompareVariantTypeWithRid accepts.
            stringOrWstringRid = false;
            // Both bounds are inclusive, so 0x20A0000 and 0x20A00FF both map to 0x2000013, while
            // 0x20A0100 falls through to the WSTRING test.
            if (rid >= m_StringNNRidLow && rid <= m_StringNNRidHigh)
            {
                stringOrWstringRid = true;
                return m_StringSimpleRid;
            }
            // For example, 0x20B1234 returns 0x200003E with the flag set.
            if (rid >= m_WStringNNRidLow && rid <= m_WStringNNRidHigh)
            {
                stringOrWstringRid = true;
                return m_WStringSimpleRid;
            }
            // RIDs outside both ranges come back unchanged with the flag false; this includes the
            // simple RIDs 0x2000013 and 0x200003E themselves.
            return rid;
        }

        /// <summary>
        /// This piece of code checks if the type operand in the src will result in a string type and then 
        /// if so it gets the maximum length of the string from the data operand and builds 
        /// the matching STRING or WSTRING type code from it. 
        /// </summary>
        /// <param name="instructionCompilerStatementList">Statements for checking the string type</param>
        /// <param name="type">Source type</param>
        /// <param name="ptr">Source pointer</param>
        protected void GenerateMC7pStatementsForStringWStringCheck(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference type, IReference ptr)
        {
            // This reads through ptr with width m_DefaultMaxStringLen. It yields the length value
            // the summary describes, which the arithmetic below folds into the type code.
            IReference ptrIndirect = VariantOrPointerToNativeIndirect(ptr, m_DefaultMaxStringLen, true);
            // tempType is a DWORD scratch temp keyed on ptr's UId. It carries the loaded length
            // through the multiplication and addition below.
            IReference tempType = CompilerTempIdentProvider.GetNativeRef(ptr.UId, TypeClass.DWORD);
            // This move is unconditional, so tempType holds the loaded value before either type
            // test runs.
            IInstructionCompilerStatement splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(tempType);
            splStatement.Cond = false;
            splStatement.AddReference(ptrIndirect);//L [PTR(#Ptr.)[256 @MDI]?256@VARIANT-offset : ~256]
            instructionCompilerStatementList.Add(splStatement);

            // If type matches the STRING code, type is replaced by 0x21A0000, tempType is doubled
            // and then ORed into type. For example, a loaded 10 becomes 20 (0x14), and type
            // becomes 0x21A0014.
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            splStatement.Condition = Condition.RLO;
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(type);
            splStatement.AddReference(CreateConstant(0x2010013, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement);             //Compare     #Type  #KF_STRING

            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(type);
            splStatement.Cond = true;
            splStatement.AddReference(CreateConstant(0x21A0000, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement); //MOVE_B     #Type  #KF_STRING_MC7

            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
            // Cond is assigned twice on this statement; it keeps the last value, true.
            splStatement.Cond = false;
            splStatement.Types = new TypeClass[] { TypeClass.UDINT };
            splStatement.AddReference(tempType);
            splStatement.AddReference(tempType);
            splStatement.AddReference(CreateConstant(2, TypeClass.UDINT));
            splStatement.Cond = true;
            instructionCompilerStatementList.Add(splStatement);

            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORD);
            splStatement.Cond = false;
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(type);
            splStatement.AddReference(type);
            splStatement.AddReference(tempType);
            splStatement.Cond = true;
            instructionCompilerStatementList.Add(splStatement);             //OR    #Type  #Type  #TempType

            // This compare with the WSTRING code runs after the STRING block may already have
            // replaced type.
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ANDD);
            splStatement.Condition = Condition.RLO;
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(type);
            splStatement.AddReference(CreateConstant(0x201003E, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement); //Compare     #Type  #KF_WSTRING

            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(type);
            splStatement.Cond = true;
            splStatement.AddReference(CreateConstant(0x21B0000, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement); //MOVE_B     #Type  #KF_WSTRING_MC7

            // For WSTRING, the loaded value is multiplied by 4, then 1 is added, and the result is
            // ORed in. For example, 10 gives 41 (0x29), and type becomes 0x21B0029.
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
            splStatement.Cond = false;
            splStatement.Types = new TypeClass[] { TypeClass.UDINT };
            splStatement.AddReference(tempType);
            splStatement.AddReference(tempType);
            splStatement.AddReference(CreateConstant(4, TypeClass.UDINT));
            splStatement.Cond = true;
            instructionCompilerStatementList.Add(splStatement);

            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD);
            // The sum is typed UDINT, and the added constant one is typed USINT.
            splStatement.Types = new TypeClass[] { TypeClass.UDINT, TypeClass.USINT };
            splStatement.Cond = true;
            splStatement.AddReference(tempType);
            splStatement.AddReference(tempType);
            splStatement.AddReference(CreateConstant(1, TypeClass.USINT));
            instructionCompilerStatementList.Add(splStatement); //+      #TempType  #TempType  #One  

            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ORD);
            splStatement.Cond = false;
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(type);
            splStatement.AddReference(type);
            splStatement.AddReference(tempType);
            splStatement.Cond = true;
            instructionCompilerStatementList.Add(splStatement);             //OR    #Type  #Type  #TempType
        }

        /// <summary>
        /// Generate MC7 to mask the type code with the high word and the low word mask.
        /// </summary>
        protected void GenerateMC7pToCheckTypeWithConstant(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference result1, IReference typeRef, IReference result2)
        {
            // result1 receives typeRef combined with the high-word mask 0xFFFF0000, and result2
            // receives it combined with the low-word mask 0xFFFF. typeRef is only read.
            IInstructionCompilerStatement splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOOP);
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(result1);
            splStatement.AddReference(typeRef);
            splStatement.AddReference(CreateConstant(0xFFFF0000, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement);

            // Unlike the LOOP statements in GenerateStatementsToGetImmediateType, these two have
            // no Cond flag set.
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOOP);
            splStatement.Types = new TypeClass[] { TypeClass.DWORD };
            splStatement.AddReference(result2);
            splStatement.AddReference(typeRef);
            splStatement.AddReference(CreateConstant(0xFFFF, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement);
        }

        /// <summary>  
        /// Generate code to read the header of an array DB.
        /// </summary>
        protected void GenerateMC7pToCheckHeaderOfArrayDB(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference arrayRef, IReference pointerRef, IReference dbPtr)
        {
            // arrayRef is used as the label that starts this sequence, so other generated code can
            // jump here.
            IInstructionCompilerStatement splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            splStatement.AddReference(arrayRef);                                    //LABEL
            instructionCompilerStatementList.Add(splStatement);

            // The move gets Write set to false and takes offset 40, the pointer, the DB pointer,
            // area code 139 and a zero DWORD, in the order the inline comments give.
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_DW);
            splStatement.Write = false;
            splStatement.AddReference(CreateConstant(40, TypeClass.UDINT));         //offset 40byte
            splStatement.AddReference(pointerRef);                                  //SDT
            splStatement.AddReference(dbPtr);                                       //DB
            splStatement.AddReference(CreateConstant(139, TypeClass.BYTE));         //139 for array DB pointers
            splStatement.AddReference(CreateConstant(0, TypeClass.DWORD));
            instructionCompilerStatementList.Add(splStatement);                     //MOVE #Temp #Destination #Source #AreaKf
                                                                                    //#Temp is not coded but implicit accu2
                                                                                    //MOVE #Temp #Dest #Source #AreaKf
                                                                                    //load Dir DB into accu2
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TAS);
            // TAS follows the move and stores into pointerRef, completing the pointer that the
            // header read prepared.
            splStatement.AddReference(pointerRef);                                  //SDT
            instructionCompilerStatementList.Add(splStatement);                     //TAS $Pointer$

            // The sequence ends with this statement, which takes no references.
            splStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BLD);
            instructionCompilerStatementList.Add(splStatement);                     //Just for Debugger-support  
        }

        /// <summary>
        /// Generate MC7 to move src to dst and src2 to dest2.
        /// </summary>
        protected void GenerateMC7pMoveError(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference dst, IReference src, IReference dest2, IReference src2)
        {
            // Both moves are WORD-wide and have no Cond flag. The dst/src pair is emitted before
            // the dest2/src2 pair.
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.WORD };
            instructionCompilerStatement.AddReference(dst);
            instructionCompilerStatement.AddReference(src);
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_B);
            instructionCompilerStatement.Types = new TypeClass[] { TypeClass.WORD };
            instructionCompilerStatement.AddReference(dest2);
            instructionCompilerStatement.AddReference(src2);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Create Constant
        /// </summary>
        protected IReference CreateConstant(ulong value, TypeClass type)
        {
            // Constants made here are tied to UId 0. Elsewhere in this class, constants use the
            // UId of the reference they belong to.
            IConstant constant = CompilerTempIdentProvider.CreateTempConstant(value, type);
            return new InstructionCompilerReference(0, constant);
        }

        /// <summary>
        /// Get type StringRef or TypeOperand
        /// </summary>
        private ISplSwType GetTypeForUDTSDT(string name, TypeClass type, out IIECPLObject sdtOrUdt)
        {
            sdtOrUdt = null;
            // The lookup is by name only, with no software unit and an undefined block class, in
            // the PLC of the compile unit's parent. The parent must implement ITargetInfoProvider.
            sdtOrUdt =
                ((ITargetInfoProvider)this.CompileUnit.Parent).PLC.Lookup.FindBlockByName((ISwUnit)null, name,BlockClass.Undefined);
            // sdtOrUdt keeps the found block even when it is neither a UDT nor an SDT. A caller
            // that only tests it for null, such as GetBitSizeForSrcOrDestTypeOperand, treats any
            // found block as a data type.
            if (sdtOrUdt is IUserDataType || sdtOrUdt is ISystemDataType)
            {
                return sdtOrUdt.SwType;
            }
            else
            {
                // Any other outcome, including no block being found, returns an undefined operand
                // type instead of null.
                return TypeSystemUtilities.CreateUndefOperandSoftwareType();
            }
        }
    }
}
