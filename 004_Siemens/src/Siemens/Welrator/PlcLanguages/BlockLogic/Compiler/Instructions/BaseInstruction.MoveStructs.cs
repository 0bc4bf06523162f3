using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Diagnostics.DOLExternal;
using Siemens.Welrator.Lang.DiagnosticsAggregation.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Instruction;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.TIA;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Messages.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLTia.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common.Modeling;
using Siemens.Welrator.PlcLanguages.CompilerUtilities;
using Siemens.Welrator.PlcLanguages.LibraryUtilities;
using Siemens.Welrator.PlcLanguages.NamedValueTypes.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PlusCompilerResources;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Unsupported.Member;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.XRefModel;
using DBType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal abstract partial class BaseInstruction
    {
        // These five repeat the properties built from BaseInstruction.cs, which read them from the
        // BaseInstructionDependency handed to the constructor (CompilerTempIdentProvider is created there on
        // first use); these copies are get-only and nothing sets them.
#if DEPENDENCY_PROPERTIES_OF_BASEINSTRUCTION_7
        /// <summary>Gets the plus statements generator.</summary>
        protected IPlusStatementsGenerator PlusStatementsGenerator { get; }

        /// <summary>Gets the compile unit.</summary>
        protected ICompileUnit CompileUnit { get; }

        /// <summary>Gets a value indicating whether generate en.</summary>
        protected bool GenerateEn { get; }

        // Class variable of CompilerTempIdentProvider
        internal CompilerTempIdentProvider CompilerTempIdentProvider { get; }

        /// <summary>Gets the library param infos.</summary>
        protected ILibraryParameterInfo[] LibParamInfos { get; }
#endif

        /// <summary>
        /// Returns the bit size used for classic memory layout, padded where the layout requires
        /// it. Throws for a null operand and for multi-instance or SFC-instance storage. Operands
        /// that are neither storage nor type operands, and storage that is not a block parameter,
        /// return their plain BitSize.
        /// </summary>
        protected int GetClassicPaddedBitSize(IOperand ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            if (ident is ISimaticStorage)
            {
                if (ident.Type.TypeClass == TypeClass.MULTI_FB || ident.Type.TypeClass == TypeClass.SFC_INST)
                {
                    throw new InstructionCompilerException("Multi_FB is not allowed here");
                }

                var simaticStorage = ident as ISimaticStorage;

                if (simaticStorage.AccessModifier == AccessModifier.BlockParameter)
                {
                    IMemoryLayout memoryLayout = null;
                    var member = simaticStorage.GetMember();
                    if (member == null)
                    {
                        // A block parameter with no member has no layout to read, so it falls back
                        // to the raw bit size of the operand.
                        return (int)ident.BitSize;
                    }

                    memoryLayout = member.MemoryLayout;
                    // An Input block parameter that is an array of BYTE reports its exact bit size
                    // without padding. Every other block parameter is padded up to where the
                    // following member starts.
                    if (simaticStorage is ISimaticStorageExtended && (simaticStorage as ISimaticStorageExtended).AccessedArea == ParameterArea.Input &&
                        member.TypeData.IsArray && member.TypeData.ElementType.OperandType == TypeClass.BYTE)
                    {
                        return memoryLayout.Member.BitSize;
                    }

                    return memoryLayout.Member.GetPaddedSize(MemoryLayoutKind.FollowingMember);
                }
            }
            else if (ident is ITypeOperand)
            {
                IBlockMemoryLayout memoryLayout;
                // An external Simatic DB is sized through its "THIS" member. Any other type
                // operand uses the TCom size of the whole block layout.
                if (ident is IDBBlockInternal && ((ident as IDBBlockInternal).TypeOfDB == DBType.SimaticDBExternal))
                {
                    IDBBlockInternal db = ident as IDBBlockInternal;
                    var member = ((ITypeOperand)db).GetMemberDataView().Children["THIS"];
                    return member.MemoryLayout.Member.TComSize;
                }
                else
                {
                    memoryLayout = ((ITypeOperand)ident).GetMemberDataView().BlockMemoryLayout;
                    return memoryLayout.Block.TComSize;
                }
            }

            return (int)ident.BitSize;
        }

        /// <summary>
        /// Emits an error check and then an RLO set from the exec bit. The jump that follows is
        /// negated, so control goes to endLabelRef only when there is no error. The statements that
        /// come after this call therefore run only in the error case.
        /// </summary>
        protected void GenerateMC7pToHandleError(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference errRef, IReference errCode, IReference endLabelRef)
        {
            IInstructionCompilerStatement inst;

            // error ? (ERR ? )
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Err);
            inst.Types = new[] { TypeClass.BOOL };
            inst.Cond = true;
            inst.AddReference(errRef);
            inst.AddReference(errCode);
            instructionCompilerStatementList.Add(inst);

            // RLO = 1
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SetRloFromExecBit);
            instructionCompilerStatementList.Add(inst);

            // if there is no error ( BE )
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
            inst.Cond = true;
            inst.Negated = true;
            inst.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(inst);
        }

        /// <summary>
        /// Unlike GenerateMC7pToHandleError, this sets no RLO and the jump is not negated. With
        /// isCondTrue, control jumps to endLabelRef straight from the ERR result. Any statement
        /// placed after it must not depend on the RLO being set.
        /// </summary>
        protected void GenerateMC7pToHandleErrorShort(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference errRef, IReference errCode, IReference endLabelRef, bool isCondTrue = true)
        {
            IInstructionCompilerStatement inst;

            // error ? (ERR ? )
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Err);
            inst.Types = new[] { TypeClass.BOOL };
            inst.Cond = isCondTrue;
            inst.AddReference(errRef);
            inst.AddReference(errCode);
            instructionCompilerStatementList.Add(inst);

            // if there is  error or no error ( BE )
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
            inst.Cond = isCondTrue;
            inst.Negated = false;
            inst.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(inst);
        }

        /// <summary>
        /// Emits statements that leave in sizeRef the total byte size of a STRING or WString,
        /// counting the used characters plus the length header. sizeRef is a new DInt temp tied to
        /// the UId of srcRef.
        /// </summary>
        protected void GenerateMC7pToGetStringLength(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference srcRef, out IReference sizeRef)
        {
            TypeClass type = (srcRef.Operand as IOperand).Type.TypeClass;
            // temp return value
            sizeRef = new InstructionCompilerReference(srcRef.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.DInt));

            IInstructionCompilerStatement inst;

            // MID = LEN source
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.STR_LEN);
            // The first type is the DInt result and the second is the source string type; the
            // reference order (result, source) matches this.
            inst.Types = new[] { TypeClass.DInt, type };
            inst.AddReference(sizeRef);
            inst.AddReference(srcRef);
            instructionCompilerStatementList.Add(inst);

            // part of converting the value returned by STRING Type to CHAR;
            if (type == TypeClass.WString)
            {
                // WString characters take 2 bytes each, so the character count from STR_LEN is
                // doubled first to turn it into a byte count before the header is added.
                IReference contantTwoRef = new InstructionCompilerReference(srcRef.UId,
                    CompilerTempIdentProvider.CreateTempConstant(2u, TypeClass.DInt));
                // MID = MID * 2
                inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MulD);
                inst.Types = new[] { TypeClass.DInt };
                inst.AddReference(sizeRef);
                inst.AddReference(sizeRef);
                inst.AddReference(contantTwoRef);
                instructionCompilerStatementList.Add(inst);
            }

            // increase the length by the size of the length header at the beginning.
            inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AddD);
            inst.Types = new[] { TypeClass.DInt };
            inst.AddReference(sizeRef);

            // The length header is 2 bytes for STRING and 4 bytes for every other type, WString
            // included. So a STRING of 5 characters gives 5 + 2 = 7 bytes, and a WString of 5
            // characters gives 5 * 2 + 4 = 14 bytes.
            uint constValue = type == TypeClass.STRING ? 2u : 4u;
            inst.AddReference(new InstructionCompilerReference(srcRef.UId, CompilerTempIdentProvider.CreateTempConstant(constValue, TypeClass.DInt)));  // size of len word
            inst.AddReference(sizeRef);
            instructionCompilerStatementList.Add(inst);
        }

        /// <summary>
        /// Records arrayLength for statementUid in the compile context of the parent unit. The
        /// service is created and registered on first use, so later calls reuse the same instance.
        /// </summary>
        protected void AddScatterArrayLengthToCompileContextService(int statementUid, int arrayLength)
        {
            ICompileContext compileContext = CompileUnit.Parent.GetLanguageService<ICompileContext>();
            IArrayElementNumberInfoService array = compileContext.GetService<IArrayElementNumberInfoService>();
            // Create the ArrayElementNumberInfoService, if it does not exist.
            if (array == null)
            {
                CompileContextServiceFactoryImpl factory = new CompileContextServiceFactoryImpl();
                array = factory.CreateArrayElementNumberInfoService();
                compileContext.AddService(array);
            }

            if (array != null)
            {
                // Store the array length of the current Statement uid, including all substatement in the
                // ArrayElementNumberInfoService into the compilecontext of the current compileUnit.
                array.AddArrayElementNumberInfoMoveStruct(statementUid, arrayLength);
            }
        }

        /// <summary>
        /// Gives None when the templates have no instruction usage.
        /// </summary>
        private static TypeOfCodeGeneration GetTypeOfCodeGenerationFromLibrary(IInstructionTemplates instructionTemplates, string typeOfCompiler)
        {
            return instructionTemplates.InstructionUsage?.InstructionImplementation.GetTypeOfCodeGeneration(typeOfCompiler)
                ?? TypeOfCodeGeneration.None;
        }


        /// <summary>
        /// Both plain and extended structure kinds count as structures; every other kind does not.
        /// </summary>
        protected static bool IsStructDataType(TypeClass type)
        {
            TypeDataKind typeDataKind = TypeClassUtilities.GetTypeDataKind(type);
            switch (typeDataKind)
            {
                case TypeDataKind.StructureType:
                case TypeDataKind.ExtendedStructureType:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Generates the MC7p optimal move instruction especially for moving structures, similar to that of MC7+ compiler.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The InstructionCompilerStatementList that holds the move
        /// instructions based on the source ad destination references</param>
        /// <param name="destOperandReference">destination reference of the identifier containing the Operand, UId
        /// for symbolic debugging at run-time</param>
        /// <param name="srcOperandReference">Source reference of the identifier containing the Operand, UId for symbolic
        /// debugging at run-time</param>
        /// <param name="destPointerTypeSafe">A flag whether the accessor to the destination structure results a Pointer typesafe variable instance.</param>
        /// <param name="srcPointerTypeSafe">A flag whether the accessor to the source structure results a Pointer typesafe variable instance.</param>
        private void GenerateMC7pToMoveStructs(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference, bool destPointerTypeSafe, bool srcPointerTypeSafe)
        {
            ParameterArea accessedArea = ParameterArea.Input;
            uint destOperandBitSize = 0; uint srcOperandbitSize = 0;
            bool destBlockAccess;
            var pointerValCheck = false;

            // The branch is picked by the source type first. A Pointer or Any source is
            // dereferenced and its target's size or layout comes from the destination. A Pointer
            // or Any destination is tested only when the source is not one.
            if ((srcOperandReference.Operand as IOperand).Type?.TypeClass == TypeClass.CrefAny || (srcOperandReference.Operand as IOperand).Type?.TypeClass == TypeClass.Pointer)
            {
                // ReintCast from Pointer or Any to Structure, Struct or Block
                var oIdentOper = destOperandReference.Operand as IOperand;
                if (oIdentOper is ISimaticStorageExtended)
                {
                    destOperandBitSize = oIdentOper.BitSize;
                    var destOperandarea = (oIdentOper as ISimaticStorageExtended).AccessedArea;
                    pointerValCheck = PlusExpandUtilities.IsTypeSafe(destOperandarea);
                }
                else if (oIdentOper is IDBBlock)
                {
                    destOperandBitSize = GetDBBitSize(destOperandReference);
                    pointerValCheck = IdentInfo.GetIsBlockSymbolicAccessOnly(destOperandReference.Operand as IDBBlock);
                }

                // A block copy is used only when the type safety of the pointer matches that of
                // the destination area. Otherwise a struct move with the destination's map id
                // keeps the layouts apart. The byte count is the destination bit size / 8,
                // truncated, so 20 bits gives 2 bytes. If the destination is neither extended
                // storage nor a DB, the size stays 0.
                if (srcPointerTypeSafe == pointerValCheck)
                {
                    // empty accessed area information from Pointer or Any, as Area is forced to "Pointer" as Pointer or "Any" are typesafe
                    GenMoveBlock(instructionCompilerStatementList, destOperandReference,
                                    this.VariantOrPointerToNativeIndirect(srcOperandReference, 0, srcPointerTypeSafe), destOperandBitSize / 8);
                }
                else
                {
                    GenMoveStruct(instructionCompilerStatementList, destOperandReference,
                              this.VariantOrPointerToNativeIndirect(srcOperandReference, 0, srcPointerTypeSafe), GetOperandMapIdForMoveStruct(oIdentOper));
                }
            }
            else if ((destOperandReference.Operand as IOperand).Type.TypeClass == TypeClass.CrefAny || (destOperandReference.Operand as IOperand).Type.TypeClass == TypeClass.Pointer)
            {
                pointerValCheck = false;
                var oIdentOper = srcOperandReference.Operand as IOperand;
                // A constant source is always moved as a struct and never as a raw memory block.
                if (oIdentOper is IConstant)
                {
                    GenMoveStruct(instructionCompilerStatementList,
                                   this.VariantOrPointerToNativeIndirect(destOperandReference, 0, destPointerTypeSafe), srcOperandReference, GetOperandMapIdForMoveStruct(oIdentOper));
                    return;
                }
                else if (oIdentOper is ISimaticStorageExtended)
                {
                    // MemoryReintCast from Pointer or Any to Structure, Struct or Block
                    srcOperandbitSize = oIdentOper.BitSize;
                    accessedArea = (oIdentOper as ISimaticStorageExtended).AccessedArea;
                    pointerValCheck = PlusExpandUtilities.IsTypeSafe(accessedArea);
                }
                else if (oIdentOper is IDBBlock)
                {
                    srcOperandbitSize = GetDBBitSize(srcOperandReference);
                    pointerValCheck = IdentInfo.GetIsBlockSymbolicAccessOnly(srcOperandReference.Operand as IDBBlock);
                }

                // Here the byte count comes from the source, because the destination is only
                // reached through the pointer.
                if (destPointerTypeSafe == pointerValCheck)
                {
                    // empty accessed area information from Pointer or Any, as Area is forced to "Pointer" as Pointer or "Any" are typesafe
                    GenMoveBlock(instructionCompilerStatementList,
                                   this.VariantOrPointerToNativeIndirect(destOperandReference, 0, destPointerTypeSafe), srcOperandReference, srcOperandbitSize / 8);
                }
                else
                {
                    // empty accessed area information from Pointer or Any, as Area is forced to "Pointer" as Pointer or "Any" are typesafe
                    GenMoveStruct(instructionCompilerStatementList,
                                   this.VariantOrPointerToNativeIndirect(destOperandReference, 0, destPointerTypeSafe),
                                   srcOperandReference, GetOperandMapIdForMoveStruct(oIdentOper));
                }
            }
            else
            {
                if (srcOperandReference.Operand is ISimaticStorageExtended)
                {
                    accessedArea = (srcOperandReference.Operand as ISimaticStorageExtended).AccessedArea;
                }
                else if (srcOperandReference.Operand is IVirtualResource)
                {
                    accessedArea = (srcOperandReference.Operand as IVirtualResource).Area;
                }
                else if (srcOperandReference.Operand is IDBBlock)
                {
                    bool isSymbolicOnly = IdentInfo.GetIsBlockSymbolicAccessOnly(srcOperandReference.Operand as IDBBlock);
                    if (!isSymbolicOnly)
                        accessedArea = ParameterArea.Input;
                }

                if (destOperandReference.Operand is ISimaticStorageExtended)
                {
                    destOperandBitSize = (destOperandReference.Operand as IOperand).BitSize;
                }
                else if (destOperandReference.Operand is IVirtualResource)
                {
                    destOperandBitSize = (destOperandReference.Operand as IOperand).BitSize;
                }
                else if (destOperandReference.Operand is IDBBlock)
                {
                    destOperandBitSize = GetDBBitSize(destOperandReference);
                }

                // In the plain case a block copy needs matching volatility, or an array-of-string
                // copy at language level 3 or below. Any access to Temporary memory on either side
                // always takes the struct move.
                destBlockAccess = CompilerUtility.VolatilityMatches(srcOperandReference.Operand, destOperandReference.Operand);
                if (!IsTOAccess(srcOperandReference.Operand, destOperandReference.Operand))
                {
                    if (destBlockAccess || IsArrayOfStringAccessSmallerLL3(srcOperandReference, destOperandReference))
                    {
                        GenMoveBlock(instructionCompilerStatementList, destOperandReference, srcOperandReference, destOperandBitSize / 8u);
                    }
                    else
                    {
                        GenMoveStruct(instructionCompilerStatementList, destOperandReference, srcOperandReference, GetOperandMapIdForMoveStruct(destOperandReference.Operand as IOperand));
                    }
                }
                else
                {
                    GenMoveStruct(instructionCompilerStatementList, destOperandReference, srcOperandReference, GetOperandMapIdForMoveStruct(destOperandReference.Operand as IOperand));
                }
            }
        }

        /// <summary>
        /// True when either the source or the destination is storage in the Temporary area.
        /// Operands that are not extended storage count as not Temporary.
        /// </summary>
        private static bool IsTOAccess(IIdent src, IIdent dest)
        {
            var srcOperand = src as ISimaticStorageExtended;
            if (srcOperand is not { AccessedArea: ParameterArea.Temporary })
            {
                var destOperandReference = dest as ISimaticStorageExtended;
                return destOperandReference is { AccessedArea: ParameterArea.Temporary };
            }

            return true;
        }

        /// <summary>
        /// True only at language level 3 or below, when both operands are arrays whose element type
        /// is STRING on both sides or WString on both sides. A mixed STRING/WString pair is false.
        /// </summary>
        private bool IsArrayOfStringAccessSmallerLL3(IReference srcOperandReference, IReference destOperandReference)
        {

            return GetLanguageLevel() <= 3
                && IdentInfo.BaseTypeFromIdent(srcOperandReference.Operand) == TypeClass.ARRAY
                && IdentInfo.BaseTypeFromIdent(destOperandReference.Operand) == TypeClass.ARRAY
                && ((GetArrayDataType(srcOperandReference.Operand as ISimaticStorage) == TypeClass.STRING && GetArrayDataType(destOperandReference.Operand as ISimaticStorage) == TypeClass.STRING)
                    || (GetArrayDataType(srcOperandReference.Operand as ISimaticStorage) == TypeClass.WString && GetArrayDataType(destOperandReference.Operand as ISimaticStorage) == TypeClass.WString));
        }

        /// <summary>
        /// The element type is taken from the last base access object, which is mapped from the
        /// hardware type to the base type. A null storage gives Void, so an operand that is not
        /// storage never matches STRING or WString.
        /// </summary>
        private TypeClass GetArrayDataType(ISimaticStorage array)
        {
            if (array == null)
                return TypeClass.Void;

            TypeClass arrayEl = HWOperandTypeMapping.HWTypeToBaseType(array.BaseAccessObjects[array.BaseAccessObjects.Length - 1].ArrayType.TypeClass);

            return arrayEl;
        }

        private uint GetLanguageLevel()
        {
            var plusCodeblock = CompileUnit.Parent as IPlusCodeBlock;

            var languageLevel = SimaticPlusBlockCompilerBase.GetLanguageLevel(plusCodeblock);

            return languageLevel;
        }

        /// <summary>
        /// The references go in the order map id, destination, source. The map id constant carries
        /// the UId of the destination.
        /// </summary>
        private void GenMoveStruct(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference, int mapId)
        {

            IInstructionCompilerStatement inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Load_Move_Struct);
            inst.Cond = GenerateEn;
            inst.Eno = false;
            inst.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(mapId, TypeClass.DInt)));
            inst.AddReference(destOperandReference);
            inst.AddReference(srcOperandReference);
            instructionCompilerStatementList.Add(inst);

            // set rlo to 1 in case of no error ( BE -> RLO = 1 )
            AddSET_RLO(instructionCompilerStatementList);
        }

        /// <summary>
        /// Move_Mem is used only from language level 3 and when the source allows it. Otherwise it
        /// falls back to MoveBlk, which has an extra DInt type. For both, the references go in the
        /// order destination, source, byte count.
        /// </summary>
        private void GenMoveBlock(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference, uint byteCount)
        {
            var plusCodeblock = CompileUnit.Parent as IPlusCodeBlock;

            var languageLevel = SimaticPlusBlockCompilerBase.GetLanguageLevel(plusCodeblock);
            IInstructionCompilerStatement inst = null;
            if (languageLevel >= 3 && PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand))
            {
                inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move_Mem);
                inst.Types = new[] { TypeClass.WORD };
            }
            else
            {
                inst = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveBlk);
                inst.Types = new[] { TypeClass.WORD, TypeClass.DInt };
            }

            inst.Cond = GenerateEn;
            inst.Eno = false;
            inst.AddReference(destOperandReference);
            inst.AddReference(srcOperandReference);
            inst.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(byteCount, TypeClass.DInt)));
            instructionCompilerStatementList.Add(inst);

            // set rlo to 1 in case of no error ( BE -> RLO = 1 )
            AddSET_RLO(instructionCompilerStatementList);
        }

        /// <summary>
        /// Storage flagged as byte-bool that is an array of BYTE is mapped as BBOOL. Every other
        /// operand uses the Rid of its own type. Non-storage operands skip the member check.
        /// </summary>
        protected static int GetOperandMapIdForMoveStruct(IOperand operand)
        {
            var simaticOperand = operand as ISimaticStorage;
            var member = simaticOperand?.GetMember();
            if (member != null && simaticOperand.IsByteBool && member.TypeData.IsArray && member.TypeData.ElementType.OperandType == TypeClass.BYTE)
            {
                return TypeSystemUtilities.GetRId(TypeClass.BBOOL, true);
            }

            return (int)operand.Type.Rid;
        }

        /// <summary>
        /// Matches names ignoring case under the current culture and returns the first match.
        /// Returns null when no parameter has that name. Throws when LibParamInfos was never set.
        /// </summary>
        protected string GetTemplateTypeName(string sParamName)
        {
            if (LibParamInfos != null)
            {
                foreach (ILibraryParameterInfo lib in LibParamInfos)
                {
                    if (lib.Name.Equals(sParamName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return lib.TemplateReferenceType;
                    }
                }
            }
            else
            {
                // The user must save the ILibraryParameterInfo[] from the IInstruction in the BaseInstruction property
                throw new InvalidOperationException("You must save the ILibraryParameterInfo[] from the IInstruction in the BaseInstruction property");
            }

            return null;

        }
    }
}
