/*
 * Emits intermediate-code statements for conversions, moves, DTL comparisons and indirect
 * accesses, and builds the temporary constants and pointer references they need. Each
 * Generate/Create helper makes a statement through PlusStatementsGenerator, sets its condition,
 * ENO flag, types and references in destination-then-source order, and appends it to the caller's
 * list. The order of the appended statements is the order they run, so helpers that prepare a
 * pointer or clear an output add their statements before the main one. The EN/ENO settings come
 * from the instance's GenerateEn, GenerateEno and AutomaticalENOGeneration flags.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model.TargetAccessInterfaces.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Internal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal abstract partial class BaseInstruction
    {
        /// <summary>
        /// Operator code for the statement that loads a virtual resource operand into a temporary
        /// pointer, so later accesses can go through that pointer.
        /// </summary>
        private const PlusOperator VirtualResourcePointerOperator = (PlusOperator)62;

        /// <summary>
        /// Returns one DTLCompareMember per DTL member that both operands can supply. The pointer
        /// statements for virtual resources are appended to the list first, so they run before any
        /// comparison that uses the returned operands.
        /// </summary>
        protected List<DTLCompareMember> GetDTLCompareMembers(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference operandRef1, IReference operandRef2)
        {
            List<DTLCompareMember> ret = new List<DTLCompareMember>();
            // A non-virtual operand keeps its own reference and the default area; only a virtual
            // resource gets a temporary pointer and its real area.
            var vref1 = operandRef1; ParameterArea area1 = default(ParameterArea);
            var vref2 = operandRef2; ParameterArea area2 = default(ParameterArea);
            // if virtual resource create temporary pointer reference and provide necessary statement
            if (operandRef1.Operand is IVirtualResource)
            {
                vref1 = this.CompilerTempIdentProvider.GetTempPtrRef(operandRef1.UId, OperandScope.Global);
                area1 = ((IVirtualResource)operandRef1.Operand).Area;
                var statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(VirtualResourcePointerOperator);
                statement.AddReference(vref1);
                statement.AddReference(new InstructionCompilerReference(operandRef1, false));
                instructionCompilerStatementList.Add(statement);
            }
            if (operandRef2.Operand is IVirtualResource)
            {
                vref2 = this.CompilerTempIdentProvider.GetTempPtrRef(operandRef2.UId, OperandScope.Global);
                area2 = ((IVirtualResource)operandRef2.Operand).Area;
                var statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(VirtualResourcePointerOperator);
                statement.AddReference(vref2);
                statement.AddReference(new InstructionCompilerReference(operandRef2, false));
                instructionCompilerStatementList.Add(statement);
            }
            // The result follows the enum's declaration order. Weekday is always left out of the
            // comparison, and a member is dropped when either side yields no operand.
            foreach (DTLMembers enumValue in Enum.GetValues(typeof(DTLMembers)))
            {
                if (enumValue == DTLMembers.Weekday) { continue; }
                IOperand op1 = this.GetDTLCompareOperand(enumValue, vref1.Operand as IOperand, area1);
                IOperand op2 = this.GetDTLCompareOperand(enumValue, vref2.Operand as IOperand, area2);
                if (op1 != null && op2 != null)
                {
                    ret.Add(new DTLCompareMember(enumValue, op1, op2));
                }
            }
            return ret;
        }

        /// <summary>
        /// Converting from a real type to a non-real type becomes ROUND instead of CONVERT. For
        /// example, REAL to DINT rounds, while DINT to REAL and REAL to LREAL stay CONVERT.
        /// </summary>
        protected IInstructionCompilerStatement GenerateConvert(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass destType, TypeClass srcType, IReference destOperandReference, IReference srcOperandReference, bool ignoreEnEno = false, bool cond=false)
        {
            var operationCode = PlusOperator.CONVERT;
            if (IdentInfo.IsAnyReal(srcType) && !IdentInfo.IsAnyReal(destType))
            {
                operationCode = PlusOperator.ROUND;
            }
            var newStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(operationCode);
            // By operator precedence this is (GenerateEn && !ignoreEnEno) || cond, so cond forces
            // a conditional statement even when ignoreEnEno is set.
            newStatement.Cond = GenerateEn && !ignoreEnEno || cond;
            newStatement.Eno = (GenerateEno || AutomaticalENOGeneration) && !ignoreEnEno;
            newStatement.Types = new TypeClass[] { destType.GetOrderedType(), srcType.GetOrderedType() };
            newStatement.AddReference(destOperandReference);
            newStatement.AddReference(srcOperandReference);
            instructionCompilerStatementList.Add(newStatement);
            return newStatement;
        }

        /// <summary>
        /// Same as GenerateConvert, but ENO is also set only when the conversion can fail. There is
        /// no cond override.
        /// </summary>
        protected IInstructionCompilerStatement GenerateMacroConvert(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass destType, TypeClass srcType, IReference destOperandReference, IReference srcOperandReference, bool ignoreEnEno)
        {
            var operationCode = PlusOperator.CONVERT;
            if (IdentInfo.IsAnyReal(srcType) && !IdentInfo.IsAnyReal(destType))
            {
                operationCode = PlusOperator.ROUND;
            }
            IConvertInfo convertInfo = GetConvertInfo(destType, srcType);
            // When no convert info exists for the type pair, the conversion is treated as able to
            // fail, so ENO stays possible.
            bool convertCanFail = convertInfo?.ConvertCanFail ?? true;
            var newStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(operationCode);
            newStatement.Cond = GenerateEn && !ignoreEnEno;
            newStatement.Eno = (GenerateEno || AutomaticalENOGeneration) && !ignoreEnEno && convertCanFail;
            newStatement.Types = new TypeClass[] { destType.GetOrderedType(), srcType.GetOrderedType() };
            newStatement.AddReference(destOperandReference);
            newStatement.AddReference(srcOperandReference);
            instructionCompilerStatementList.Add(newStatement);
            return newStatement;
        }

        /// <summary>
        /// FS_MOVE is chosen only when failsafe protection is requested; otherwise a plain MOVE is
        /// returned with no condition, ENO or references set.
        /// </summary>
        protected IInstructionCompilerStatement CreateInstructionCompilerMoveStatement(bool failsafeProtect=false)
        {
            if (failsafeProtect)
            {
                return PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FS_MOVE);
            }
            return PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
        }

        protected IInstructionCompilerStatement GenerateMove(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass destType, IReference destOperandReference, IReference srcOperandReference, bool ignoreEnEno = false)
        {
            // The move carries only the unordered destination type, unlike the conversions, which
            // pass ordered destination and source types.
            destType = destType.UnorderedTypeFromType();
            // The instance's FailsafeProtect flag decides between FS_MOVE and MOVE for every move
            // generated here.
            var newStatement = CreateInstructionCompilerMoveStatement(FailsafeProtect);
            newStatement.Cond = GenerateEn && !ignoreEnEno;
            newStatement.Eno = (GenerateEno || AutomaticalENOGeneration) && !ignoreEnEno;
            newStatement.Types = new TypeClass[] { destType };
            newStatement.AddReference(destOperandReference);
            newStatement.AddReference(srcOperandReference);
            instructionCompilerStatementList.Add(newStatement);
            return newStatement;
        }

        protected virtual IInstructionCompilerStatement GenerateConvertTime(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass destType, TypeClass srcType, IReference destOperandReference, IReference srcOperandReference)
        {
            // Any clearing or initialising statement for the destination is appended first, so it
            // runs before the conversion overwrites the parts the conversion sets. The returned
            // statement is not used here.
            InitConvertTimeOutputIfNeeded(instructionCompilerStatementList, destType, srcType, destOperandReference, null);

            bool convertCanFail = ConvertTimeCanFail(destType, srcType);
            var newStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CONVERT_TIME);
            // There is no ignoreEnEno option here: the condition always follows GenerateEn, and
            // ENO is dropped for the pairs ConvertTimeCanFail reports as unable to fail.
            newStatement.Cond = GenerateEn;
            newStatement.Eno = (GenerateEno || AutomaticalENOGeneration) && convertCanFail;
            newStatement.Types = new TypeClass[] { destType, srcType };
            newStatement.AddReference(destOperandReference);
            newStatement.AddReference(srcOperandReference);
            instructionCompilerStatementList.Add(newStatement);
            return newStatement;
        }

        /// <summary>
        /// Picks at most one initialisation for the destination, and the first matching branch
        /// wins. DATE to DT or DTL writes TOD zero; LTIME, TOD or LTOD to DT, DTL or LDT moves an
        /// epoch constant; any other destination of LDT, LTIME, TIME, LTOD or TOD is zeroed with a
        /// MOVE. For example, TOD to LDT takes the second branch, DATE to LDT the third. Returns
        /// the new statement, or the passed-in one when the second branch runs or no branch
        /// matches.
        /// </summary>
        protected IInstructionCompilerStatement InitConvertTimeOutputIfNeeded(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass destType, TypeClass srcType, IReference destOperandReference, IInstructionCompilerStatement instructionCompilerStatement)
        {
            if (srcType == TypeClass.DATE && (destType == TypeClass.DT || destType == TypeClass.DTL))
            {
                // OpenIXRORIO does not clear unchanged DT outputs, do it manually.
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CONVERT_TIME);
                instructionCompilerStatement.Cond = GenerateEn;
                // This helper statement never sets ENO, so only the main conversion can report
                // failure.
                instructionCompilerStatement.Eno = false;
                // The destination is written from a TOD zero constant, which clears the
                // time-of-day part and leaves the rest to the following DATE conversion.
                instructionCompilerStatement.Types = new TypeClass[] { destType, TypeClass.TOD };
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(destOperandReference, false));
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(0L, TypeClass.TOD)));
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
            else if ((srcType == TypeClass.LTIME || srcType == TypeClass.TOD || srcType == TypeClass.LTOD)
                && (destType == TypeClass.DT || destType == TypeClass.DTL || destType == TypeClass.LDT))
            {
                // note the asymmetry here - we have to convert different strings
                var netZero = this.CompilerTempIdentProvider.CreateTempConstant(
                    ((destType == TypeClass.DT) ? "DT#1990-01-01-00:00:00" : ((destType == TypeClass.DTL) ? "DTL#1970-01-01-00:00:00" : "LDT#1970-01-01-00:00:00")),
                    destType,
                    true
                );

                GenerateMC7pToMoveData(instructionCompilerStatementList,
                    new InstructionCompilerReference(destOperandReference, false),
                    new InstructionCompilerReference(destOperandReference.UId, netZero),
                    destType,
                    destType,
                    false,
                    false);
            }
            else if (destType == TypeClass.LDT || destType == TypeClass.LTIME || destType == TypeClass.TIME || destType == TypeClass.LTOD || destType == TypeClass.TOD)
            {
                // Zero is moved using the unordered form of the destination type, matching
                // GenerateMove.
                var type = destType.UnorderedTypeFromType();
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
                instructionCompilerStatement.Cond = GenerateEn;
                instructionCompilerStatement.Eno = false;
                instructionCompilerStatement.Types = new TypeClass[] { type };
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(destOperandReference, false));
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(0, type)));
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
            return instructionCompilerStatement;
        }

        /// <summary>
        /// Returns false only for DATE to LDT, DATE to DTL and TIME to LTIME. For example, DATE to
        /// DT or LTIME to TIME returns true.
        /// </summary>
        protected static bool ConvertTimeCanFail(TypeClass destType, TypeClass srcType)
        {
            // these conversions cannot fail
            return
                    (
                        srcType != TypeClass.DATE || (destType != TypeClass.LDT && destType != TypeClass.DTL)
                    )
                    &&
                    (
                        srcType != TypeClass.TIME || destType != TypeClass.LTIME
                    )
                    ;
        }

        /// <summary>
        /// Computes the total element count of an array operand as the product of its dimension
        /// lengths, along with its element type. A non-storage operand yields 0 and Unknown, and an
        /// operand with no dimensions yields 1.
        /// </summary>
        protected void GetArrayElementNumberAndSubtype(IIdent operand, out int elementNumber, out TypeClass subtype)
        {
            if (!(operand is ISimaticStorage))
            {
                elementNumber = 0;
                subtype = TypeClass.Unknown;
                return;
            }
            IList<IDimension> arrayDimensions;
            IAbsoluteGlobalAccessInternal identAbsGlbAccInternal = operand as IAbsoluteGlobalAccessInternal;
            if (identAbsGlbAccInternal != null)
            {
                // Absolute global accesses carry their bounds and subtype directly. Other storage
                // operands take them from their member's type data.
                arrayDimensions = identAbsGlbAccInternal.Bounds;
                subtype = identAbsGlbAccInternal.SubType.TypeClass;
            }
            else
            {
                IMember member = ((ISimaticStorage)operand).GetMember();
                ITypeData typeData = member.TypeData;
                arrayDimensions = typeData.ArrayDimensions;
                subtype = typeData.OperandType;
            }
            elementNumber = 1;
            int dimCount = 0;
            foreach (IDimension dim in arrayDimensions)
            {
                // Bounds are inclusive. For example, [0..2, 1..5] of INT gives 3 * 5 = 15
                // elements.
                int elementsInDim = dim.UpperBound - dim.LowerBound + 1;
                // Only the last dimension of a BOOL array is padded, through GetPaddedSize.
                if (subtype == TypeClass.BOOL && dimCount == arrayDimensions.Count - 1) //bool array dimension with odd number of elements has padding.
                {
                    elementsInDim = elementsInDim.GetPaddedSize();
                }

                elementNumber *= elementsInDim;
                dimCount++;
            }
        }

        /// <summary>
        /// Builds an unnamed constant in raw-value format. The value is always stored as a 64-bit
        /// integer, whatever the type, such as the TOD and TIME zeros above.
        /// </summary>
        protected IConstant CreateTempConstantForNumber(long constantValue, TypeClass type)
        {
            IInitInfo initInfo = CompileUnit.Parent.IdentManager.CreateInitInfo();
            initInfo.DataType = type;
            initInfo.LIntVal = constantValue;
            return CompileUnit.Parent.IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.RawValue);
        }

        protected IConstant CreateTempConstantForReal(double constantValue, TypeClass type)
        {
            IInitInfo initInfo = CompileUnit.Parent.IdentManager.CreateInitInfo();
            initInfo.DataType = type;
            // Only REAL and LREAL get a value, with REAL narrowed to float. For any other type no
            // value field is set.
            if (type == TypeClass.REAL)
            {
                initInfo.RealVal = (float)constantValue;
            }
            else if (type == TypeClass.LREAL)
            {
                initInfo.LRealVal = constantValue;
            }
            return CompileUnit.Parent.IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.RawValue);
        }

        protected IConstant CreateTempConstantForDTOrDTL(object constantValue, TypeClass type)
        {
            ParserInitInfo initInfo = CompileUnit.Parent.IdentManager.CreateInitInfo() as ParserInitInfo;
            initInfo.DataType = type;
            // Only DT is read as S7DateTime; every other type is cast to S7DateLTime, so the
            // caller must pass a matching object or the cast throws.
            if (type == TypeClass.DT)
            {
                initInfo.DateAndTimeVal = (S7DateTime)constantValue;
            }
            else
            {
                initInfo.DateAndLTimeVal = (S7DateLTime)constantValue;
            }

            return CompileUnit.Parent.IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.RawValue);
        }

        /// <summary>
        /// Turns a non-VARIANT operand into an indirect reference through a typed temporary
        /// pointer. The pointer gets the operand's address from LADDR and its type id from
        /// SET_TYPE, then is dereferenced. VARIANT operands go straight to
        /// VariantOrPointerToNativeIndirect.
        /// </summary>
        protected IReference NonVariantToNativeIndirect(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference nonVariantReference, TypeClass operandType)
        {
            if (operandType == TypeClass.VARIANT)
            {
                return VariantOrPointerToNativeIndirect(nonVariantReference, 0, false);
            }

            IReference firstTempRef = this.CompilerTempIdentProvider.GetTempPtrRef(nonVariantReference.UId, OperandScope.Global);
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LADDR);
            instructionCompilerStatement.AddReference(firstTempRef);
            instructionCompilerStatement.AddReference(nonVariantReference);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            IIdent ridConstant;
            IStringRidHandler stringRidHandler = new StringRidHandler(this.CompilerTempIdentProvider);
            // Some operands need a generated sequence to compute their type id at run time. All
            // others use the static Rid of their type as a UDINT constant.
            if (stringRidHandler.IsSequenceForRidCalculationNeeded(nonVariantReference.Operand as IOperand))
            {
                ridConstant = stringRidHandler.GenerateRidCalculationSequence(nonVariantReference, PlusStatementsGenerator, instructionCompilerStatementList);
            }
            else
            {
                ulong rid = (nonVariantReference.Operand as IOperand).Type.Rid;
                ridConstant = this.CompilerTempIdentProvider.CreateTempConstant(rid, TypeClass.UDINT);
            }
            // SET_TYPE must follow LADDR on the same temporary, so the pointer holds both address
            // and type id before the indirect reference is built.
            GenerateSET_TYPE(instructionCompilerStatementList, firstTempRef, new InstructionCompilerReference(nonVariantReference.UId, ridConstant));
            IReference tempIndirReference = VariantOrPointerToNativeIndirect(firstTempRef, 0, false);
            return new InstructionCompilerReference(tempIndirReference, false);
        }

        /// <summary>
        /// Replaces arrayRef with an indirect reference to the element at origPosRef, and replaces
        /// variableRef with an indirect one only when it is a REF_TO. Both ref arguments are
        /// overwritten.
        /// </summary>
        protected void AdaptArrayAndVariableRefs(IList<IInstructionCompilerStatement> instructionCompilerStatementList, ref IReference arrayRef, ref IReference variableRef, IReference origPosRef)
        {
            // The position is divided by 8 into a DINT temporary, for example 64 becomes 8, and
            // the quotient is the index passed to PE_ADDR.
            IReference offsetConstant = new InstructionCompilerReference(origPosRef.UId, CompilerTempIdentProvider.CreateTempConstant(8UL, TypeClass.DINT));
            IReference origPosIn4BytesRef = CompilerTempIdentProvider.GetNativeRef(origPosRef.UId, TypeClass.DINT);
            var statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.DIV);
            statement.Types = new TypeClass[] { TypeClass.DINT };
            statement.AddReference(origPosIn4BytesRef);
            statement.AddReference(origPosRef);
            statement.AddReference(offsetConstant);
            instructionCompilerStatementList.Add(statement);
            IReference ptrArrayRef = GetTempNativePointerRef(arrayRef.UId, OperandScope.Global);
            // PE_ADDR combines the array reference with the divided position into a temporary
            // native pointer, which the array access then goes through.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PE_ADDR);
            statement.Types = new TypeClass[] { TypeClass.ANY };
            statement.AddReference(ptrArrayRef);
            statement.AddReference(arrayRef);
            statement.AddReference(origPosIn4BytesRef);
            instructionCompilerStatementList.Add(statement);
            var operand = arrayRef.Operand as IOperand;
            var accessInfo = new ActualAccessInfo()
            {
                Operand = operand
            };
            // Type safety of the indirect access follows the parameter area of the original array
            // operand.
            arrayRef = VariantOrPointerToNativeIndirect(ptrArrayRef, 0, accessInfo.ParameterArea.IsTypeSafe());
            if ((variableRef.Operand as IOperand).Type.TypeClass == TypeClass.REF_TO)
            {
                var operand1 = variableRef.Operand as IOperand;
                var accessInfo1 = new ActualAccessInfo()
                {
                    Operand = operand1
                };
                variableRef = VariantOrPointerToNativeIndirect(variableRef, 0, accessInfo1.ParameterArea.IsTypeSafe());
            }
        }
    }
}
