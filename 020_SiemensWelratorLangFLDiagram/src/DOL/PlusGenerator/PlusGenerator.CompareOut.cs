/*
 * Generates the code for a compare box and for a contact that reads a literal or timer operand,
 * writing statements into an IFLDPlusFragment. CompareOut checks that it was called on the Out_1
 * pin and then picks a path from the input type class. Some gate and type classes are handed to
 * the instruction compiler. Character-in-string operands go through StrCharHelper, VARIANT and ANY
 * operands are compared through native indirect operands, and other operands are implicitly
 * converted and compared directly. Negation and any saved RLO are then applied, the debug status
 * is computed into the fragment's DebugRlo, and the result is stored. ContactIn emits a logic
 * input operator and folds the operand into the same DebugRlo.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.Elements;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.Resources;
using Siemens.Welrator.PlcLanguages.Public.IdentManager;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.Internal.CodeGeneratorPassBase;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Public.Constants;
using Siemens.Welrator.Lang.Block.Compiler.Internal.Compiler;
using Siemens.Welrator.Lang.FLDiagram.Compiler.InstructionHelper;
using Siemens.Welrator.Lang.FLDiagram.Compiler.InstructionCompiler.Statements.FreeBlock.ParameterContext;
using Siemens.Welrator.Lang.FLDiagram.Compiler.InstructionCompiler.Statements.Interface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.InstructionCompiler.Statements.Instructions.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.MoveHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.Model.StructApi;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.Compiler.NativeContainer;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.TechTransfer.GeneratorHelper;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.Gates;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.Condition;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    using Siemens.Welrator.Lang.FLDiagram.Compiler.InstructionCompiler.Statements.Conversion;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.InstructionCompiler.Statements.InstructionBlock;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    static partial class PlusGenerator
    {
        /// <summary>
        /// A null connection or fragment returns without emitting anything. Any pin other than
        /// Out_1 throws. The inputs are read from the same part through its AccessHelper.
        /// </summary>
        public static void CompareOut(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if( con == null || fragment == null )
            {
                return;
            }
            // A non-zero CompareTo means this connection's UId is not the Out_1 pin ID.
            if( con.UId.CompareTo(
                    PinID.Get(PinNames.Out_1)
                ) != 0)
            {
                throw new PlusGeneratorException("The con parameter does not contain the out pin.");
            }
            // These casts throw InvalidCastException unless the fragment is an IFLDPlusFragment
            // and the part's gate is an IFLDCompareGate.
            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            IFLDPart part = con.Part;
            IFLDCompareGate gate = (IFLDCompareGate)part.Gate;
            // Both operands sit on In_1 with indices 1 and 2. The declared type class is taken
            // from the first input only and mapped to its base type.
            IFLDPartConnection conIn1 = part.AccessHelper.GetConnection(PinNames.In_1, 1);
            TypeClass tclass = conIn1.Type.TypeClass;
            TypeClass baseClass = HWOperandTypeMapping.HWTypeToBaseType(tclass);
            var wIn1 = conIn1.Wire;
            IFLDPartConnection conIn2 = part.AccessHelper.GetConnection(PinNames.In_1, 2);
            var wIn2 = conIn2.Wire;

            // These wire reference UIds are used later as reverse lookup ids whenever the first or
            // second operand is turned into a reference.
            int udrefIn2 = wIn1.PlusGeneratorWireData().Reference.UId;
            int udrefIn3 = wIn2.PlusGeneratorWireData().Reference.UId;
            IIdent in1Ident = wIn1.PlusGeneratorWireData().Reference.Ident;
            IIdent in2Ident = wIn2.PlusGeneratorWireData().Reference.Ident;
            // The wire type classes come from the idents actually wired. They can be narrower than
            // the declared pin type, for example when the pin is VARIANT.
            TypeClass wireIn1Class = HWOperandTypeMapping.HWTypeToBaseType(con.Net.Dependency.IdentInfo.TypeFromIdent(in1Ident));
            TypeClass wireIn2Class = HWOperandTypeMapping.HWTypeToBaseType(con.Net.Dependency.IdentInfo.TypeFromIdent(in2Ident));

            // EQ/NE on a DB type is compiled entirely by the instruction compiler and stored
            // through StoreNegated. None of the debug status or temp freeing below runs for these
            // gates.
            if( gate.Type == GateTypeInternal.EQ_TypeOfDB ||
                gate.Type == GateTypeInternal.NE_TypeOfDB)
            {
                CompileWithInstructionCompiler(plusFragment, part, part.Connections.Values, null, false);
                StoreNegated(con.Part.AccessHelper.GetConnection(PinNames.Out_1), plusFragment);
                return;
            }
            // #376410 - Compare: Compare FbA_1 = FbA_2 does not work
            if(baseClass == TypeClass.VARIANT &&
               wireIn1Class == wireIn2Class)
            {
                if(!OperandTypeUtilites.IsStructuredDataType(wireIn1Class) ||
                   wireIn1Class == TypeClass.STRING ||
                   wireIn1Class == TypeClass.WSTRING)
                {
                    baseClass = tclass = wireIn1Class;
                }
            }
            IConvertibleOperand in1ConvertOperand = null;
            IConvertibleOperand in2ConvertOperand = null;
            // Integer families are resolved to concrete signed or unsigned types through
            // IdentInfo, and CHAR/WCHAR map to their char families. Any class not listed passes
            // through unchanged.
            switch(baseClass)
            {
                case TypeClass.Family_Signed_Integer:
                case TypeClass.Family_Unknown_Integer:
                    baseClass = con.Net.Dependency.IdentInfo.SignedTypeFromType(baseClass);
                    break;
                case TypeClass.Family_Unsigned_Integer:
                    baseClass = con.Net.Dependency.IdentInfo.UnsignedTypeFromType(baseClass);
                    break;
                case TypeClass.CHAR:
                    baseClass = TypeClass.Family_Char;
                    break;
                case TypeClass.WCHAR:
                    baseClass = TypeClass.Family_WChar;
                    break;
                // Bool, bit, timer, counter and ID classes go to the instruction compiler. A
                // negated output is then applied with AND_VKE_NEG before Store, and the method
                // returns before any debug status is computed.
                case TypeClass.BOOL:
                case TypeClass.Family_Bit:
                case TypeClass.Family_Timer:
                case TypeClass.Family_Counter:
                case TypeClass.Family_Hardware_ID:
                case TypeClass.Family_Event_ID:
                case TypeClass.Family_Block_Number:
                    CompileWithInstructionCompiler(plusFragment, part, part.Connections.Values, true, true);
                    if(con.Negated)
                    {
                        plusFragment.Generate(PlusOperator.AND_VKE_NEG, con.Part.UId);
                    }
                    Store(con.Part.AccessHelper.GetConnection(PinNames.Out_1), plusFragment);
                    return;
            }

            // This flag is set only by GetPreOperatorType through its ref parameter.
            bool relationNeedsToBeNegated = false;
            var conOut = con.Part.AccessHelper.GetConnection(PinNames.Out_1);
            // Natives handed out by this provider are freed at the very end against the fragment's
            // last statement.
            var tempIdentProvider = part.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled);
            CalculationFlags condiFlags = CalculationFlags.None;
            
            var iIn1Ident = wIn1.PlusGeneratorWireData().Reference.Ident;
            var iIn2Ident = wIn2.PlusGeneratorWireData().Reference.Ident;
            // The convertible operands track the source and destination of any implicit conversion
            // of each input. Each branch below must finalize them and link them to the compare's
            // real statement.
            in1ConvertOperand = plusFragment.DebugInfo.ReadInConvertibleOperand(wIn1);
            in2ConvertOperand = plusFragment.DebugInfo.ReadInConvertibleOperand(wIn2);

            PlusOperator compareOperator;
            IIdent savedRloIdent = null;
            // The compare counts as a string compare only when the declared class is CHAR or WCHAR
            // and at least one input is a char inside a string.
            var isStringcompare = (tclass == TypeClass.CHAR || 
                                   tclass == TypeClass.WCHAR) && 
                                  (con.Net.Dependency.IdentInfo.IsCharInString(iIn1Ident) || 
                                   con.Net.Dependency.IdentInfo.IsCharInString(iIn2Ident));
            // Returns how the compare result joins the logic already at conOut, and may request
            // that the relation be negated.
            OperatorLogicType preOperatorType = GetPreOperatorType(conOut, ref relationNeedsToBeNegated);
            bool mustGenerateNot = false;
            // The gate decides whether a requested negation can be folded into the relation. When
            // it can, GetRelation receives true. Otherwise an explicit AND_VKE_NEG is emitted
            // after the compare.
            if (relationNeedsToBeNegated)
            {
                mustGenerateNot = gate.MustGenerateNOTIfNegated(baseClass);
            }
            var relation = gate.GetRelation(conOut.Part.GateFacade.GateType, relationNeedsToBeNegated && !mustGenerateNot);
            // For string compares the relation stays non-negated, and negation is applied after
            // the compare instead.
            bool negateStringResult = relationNeedsToBeNegated & isStringcompare;
            if(negateStringResult)
            {
                //get the original relation, even if
                //the OUT pin is negated
                relation = gate.GetRelation(conOut.Part.GateFacade.GateType, false);
            }
            // The RLO is saved only for string compares that need an explicit NOT or that combine
            // with earlier logic, meaning the pre operator is not a plain load. It is combined
            // back after the compare.
            bool saveRlo = mustGenerateNot ||
                           (preOperatorType != OperatorLogicType.LoadType && preOperatorType != OperatorLogicType.LoadNotType);
            saveRlo &= isStringcompare;
            if (saveRlo)
            {
                // When the previous statement already assigned or saved the RLO into a native
                // ident, that ident is reused and nothing is emitted. Otherwise a BOOL pin temp is
                // allocated and filled with ASSIGN_VKE; pin temps are released by
                // FreePinTempNativeIdents at the end.
                IPlusStatement lastStatement = plusFragment.GetLastStatementPlusOffset(0);
                if (lastStatement != null &&
                    (lastStatement.Operation == PlusOperator.ASSIGN_VKE || lastStatement.Operation == PlusOperator.SAVE_VKE) &&
                    lastStatement.Operands[0].Operand is INativeIdent)
                {
                    savedRloIdent = lastStatement.Operands[0].Operand;
                }
                else
                {
                    savedRloIdent = GetPinTempNativeIdent(conOut, TypeClass.BOOL);
                    plusFragment.Generates(PlusOperator.ASSIGN_VKE, conOut, savedRloIdent.ToReference(conOut.GetLanguageElementId()));
                }
            }

            IIdent in1Operand = iIn1Ident;
            IIdent in2Operand = iIn2Ident;
            if(isStringcompare)
            {
                //special string handling
                StrCharHelper strCharHelper = new StrCharHelper(plusFragment,
                    part.Net.Dependency.IdentManager,
                    tclass);

                // Each GenerateGet returns the operand for one character. The second call receives
                // cnvsUsed, which tells it whether the first call emitted a conversion statement.
                in1Operand = strCharHelper.GenerateGet(conOut, iIn1Ident.ToReference(udrefIn2), false, out IPlusStatement opCharCnvsIn1Stmnt, in1ConvertOperand);
                bool cnvsUsed = (opCharCnvsIn1Stmnt != null);
                // now the cnvs from in2
                in2Operand = strCharHelper.GenerateGet(conOut, iIn2Ident.ToReference(udrefIn3), cnvsUsed, out IPlusStatement opCharCnvsIn2Stmnt, in2ConvertOperand);
                compareOperator = PlusOperator.CMP_WORD;
            }
            else
            {
                // For non-string compares the operator depends on both the pre operator type and
                // the normalized base class.
                compareOperator = GetPreGateOperator(conOut, preOperatorType, baseClass);
            }

            IPlusStatement compareStatement;
            // For a VARIANT pin with EQ or NE, there are three cases based on the operands' own
            // classes. ANY operands are first turned into native pointers. in1Class and in2Class
            // keep the classes read before that, so the case tests still see ANY.
            if (tclass == TypeClass.VARIANT &&
                (relation == Condition.EQ || relation == Condition.NE))
            {
                TypeClass in1Class = (in1Operand as IOperand).Type.TypeClass;
                TypeClass in2Class = (in2Operand as IOperand).Type.TypeClass;
                if (in1Class == TypeClass.ANY)
                {
                    in1Operand = CreateNativePointerForAny(tempIdentProvider, plusFragment, con, in1Operand);
                }
                if (in2Class == TypeClass.ANY)
                {
                    in2Operand = CreateNativePointerForAny(tempIdentProvider, plusFragment, con, in2Operand);
                }

                // When both sides are dynamic, both become native indirect operands at offset 0
                // and are compared with the gate's dynamic operator.
                if ((in1Class == TypeClass.VARIANT && in2Class == TypeClass.VARIANT) ||
                    (in1Class == TypeClass.ANY && in2Class == TypeClass.ANY))
                {
                    compareOperator = gate.GetDynamicPlusOperator(compareOperator);
                    IOperand in1Indirect = VariantOrPointerToNativeIndirect(tempIdentProvider, in1Operand as IOperand, 0u, false, udrefIn2);
                    IOperand in2Indirect = VariantOrPointerToNativeIndirect(tempIdentProvider, in2Operand as IOperand, 0u, false, udrefIn3);
                    compareStatement = plusFragment.Generates(compareOperator, con, in1Indirect.ToReference(udrefIn2), in2Indirect.ToReference(udrefIn3));
                    compareStatement.StatementCondition = relation;
                    IRealStatement realStatement = compareStatement.ToRealStatement();
                    in1ConvertOperand.FinalizeConvert();
                    in1ConvertOperand.LinkOperandToRealStatement(realStatement);
                    in2ConvertOperand.FinalizeConvert();
                    in2ConvertOperand.LinkOperandToRealStatement(realStatement);
                }
                else if ((in1Class == TypeClass.VARIANT && in2Class != TypeClass.VARIANT) ||
                         (in2Class == TypeClass.VARIANT && in1Class != TypeClass.VARIANT) ||
                         (in1Class == TypeClass.ANY && in2Class != TypeClass.ANY) ||
                         (in2Class == TypeClass.ANY && in1Class != TypeClass.ANY))
                {
                    compareOperator = gate.GetDynamicPlusOperator(compareOperator);
                    IOperand in1Indirect;
                    IOperand in2Indirect;
                    IConvertibleOperand variantConvertOperand;
                    if (in1Class == TypeClass.VARIANT || in1Class == TypeClass.ANY)
                    {
                        in1Indirect = VariantOrPointerToNativeIndirect(tempIdentProvider, in1Operand as IOperand, 0u, false, udrefIn2);
                        in2Indirect = NonVariantToNativeIndirect(tempIdentProvider, plusFragment, con, in2Operand.ToReference(udrefIn3), in2ConvertOperand, in2Class);
                        variantConvertOperand = in1ConvertOperand;
                    }
                    else
                    {
                        in1Indirect = NonVariantToNativeIndirect(tempIdentProvider, plusFragment, con, in1Operand.ToReference(udrefIn2), in1ConvertOperand, in1Class);
                        in2Indirect = VariantOrPointerToNativeIndirect(tempIdentProvider, in2Operand as IOperand, 0u, false, udrefIn3);
                        variantConvertOperand = in2ConvertOperand;
                    }
                    compareStatement = plusFragment.Generates(compareOperator, con, in1Indirect.ToReference(udrefIn2), in2Indirect.ToReference(udrefIn3));
                    compareStatement.StatementCondition = relation;
                    variantConvertOperand.FinalizeConvert();
                    variantConvertOperand.LinkOperandToRealStatement(compareStatement.ToRealStatement());
                }
                else
                {
                    int mapId = (int)(in1Operand as IOperand).Type.Rid;
                    IIdent mapIdConstant = plusFragment.CreateConstantRef(TypeClass.DINT, con.Net.Dependency.IdentManager, mapId, "map_id");
                    compareStatement = plusFragment.Generates(compareOperator, con, mapIdConstant, in1Operand.ToReference(udrefIn2), in2Operand.ToReference(udrefIn3));
                    compareStatement.StatementCondition = relation;
                    compareStatement.AddEndLifetime(mapIdConstant);
                    IRealStatement realStatement = compareStatement.ToRealStatement();
                    in1ConvertOperand.FinalizeConvert();
                    in1ConvertOperand.LinkOperandToRealStatement(realStatement);
                    in2ConvertOperand.FinalizeConvert();
                    in2ConvertOperand.LinkOperandToRealStatement(realStatement);
                }
            }
            else
            {
                // Scalar path: each input is converted to tclass when needed, and failure is
                // reported as ImplicitConversionNotPossible. The after-convert callbacks feed the
                // convertible operands, which are finalized before the compare is generated. The
                // helper's natives are freed right after it.
                IImplicitConvertHelper convertHelper = conOut.GetNewImplicitConvertHelper(plusFragment, tclass);
                convertHelper.ConvertIfNeeded(conIn1, in1Operand, BlockLogicError.ImplicitConversionNotPossible, out in1Operand, false, in1ConvertOperand.AfterConvertCallback, true);
                convertHelper.ConvertIfNeeded(conIn2, in2Operand, BlockLogicError.ImplicitConversionNotPossible, out in2Operand, false, in2ConvertOperand.AfterConvertCallback, true);
                in1ConvertOperand.FinalizeConvert();
                in2ConvertOperand.FinalizeConvert();
                compareStatement = plusFragment.GeneratesWithCondition(relation, baseClass, compareOperator, conOut, in1Operand.ToReference(udrefIn2), in2Operand.ToReference(udrefIn3));
                convertHelper.FreeUsedNatives();
                IRealStatement realStatement = compareStatement.ToRealStatement();
                in1ConvertOperand.LinkOperandToRealStatement(realStatement);
                in2ConvertOperand.LinkOperandToRealStatement(realStatement);
            }

            // For a string compare the NOT is emitted here. preOperatorType is then recomputed
            // with negation requested, so the recombination below may use a different logic
            // operator than the one chosen at the start.
            if (negateStringResult)
            {
                plusFragment.Generate(PlusOperator.AND_VKE_NEG, con.GetLanguageElementId());
                bool negateRelation = true;
                preOperatorType = GetPreOperatorType(conOut, ref negateRelation);
            }
            else if (mustGenerateNot)
            {
                plusFragment.Generate(PlusOperator.AND_VKE_NEG, con.GetLanguageElementId());
            }
            // Combines the saved RLO with the current result using the logic operator for
            // preOperatorType.
            if (saveRlo)
            {
                PlusOperator logicOperator = CompilerHelper.GetOpFromLogicType(preOperatorType);
                plusFragment.Generates(logicOperator, conOut, savedRloIdent.ToReference(conOut.GetLanguageElementId()));
            }

            PartStatusAndRlo partStatus;
            // When the gate can be evaluated from debug info, the status comes from the relation
            // and the converted destination operands. OutNegated takes precedence over
            // RelationNegated, and neither flag is set when no negation was requested.
            if (gate.CanBeCalculatedByDebugInfo(baseClass))
            {
                CompareCalculationFlags compareFlags = CompareCalculationFlags.None;
                if (mustGenerateNot | negateStringResult)
                {
                    compareFlags = CompareCalculationFlags.OutNegated;
                }
                else if (relationNeedsToBeNegated)
                {
                    compareFlags = CompareCalculationFlags.RelationNegated;
                }
                partStatus = plusFragment.PartStatusCalculator.CalculateCompare(relation, baseClass, in1ConvertOperand.DestOperand, in2ConvertOperand.DestOperand, compareFlags);
            }
            else
            {
                // Otherwise the RLO is read back from the PLC. And/Or pre operators prefer the LAD
                // logic RLO as the prior value, while Xor uses the plain DebugRlo. Any other pre
                // operator leaves condiFlags at None, and the PLC RLO is used as is.
                IDebugOperand rloFromPlc = plusFragment.DebugInfo.ReadRlo();
                IDebugOperand rloBefore = plusFragment.DebugRlo;
                switch (preOperatorType)
                {
                    case OperatorLogicType.AndType:
                    case OperatorLogicType.AndNotType:
                        rloBefore = plusFragment.DebugLadLogicRlo ?? rloBefore;
                        condiFlags = CalculationFlags.And;
                        break;
                    case OperatorLogicType.OrType:
                    case OperatorLogicType.OrNotType:
                        condiFlags = CalculationFlags.Or;
                        rloBefore = plusFragment.DebugLadLogicRlo ?? rloBefore;
                        break;
                    case OperatorLogicType.XorType:
                    case OperatorLogicType.XorNotType:
                        condiFlags = CalculationFlags.Xor;
                        break;
                }
                IDebugOperand rloAfter = rloFromPlc;
                if (condiFlags != CalculationFlags.None)
                {
                    rloAfter = plusFragment.PartStatusCalculator.CalculateNotCalculatablePreGate(rloBefore, rloFromPlc, condiFlags);
                    // Each other part on the output wire gets its logic debug result read from the
                    // PLC, unless this part is a pre gate in LAD.
                    foreach (IFLDWireConnection wireConnection in con.Wire.Connections.Where(connection => connection.AsPartConnection.Part != con.Part))
                    {
                        if (!plusFragment.IsPreGateInLad(part))
                        {
                            plusFragment.StoreReadLogicDebugResultFromPlc(wireConnection.AsPartConnection.Part.UId);
                        }
                    }
                }
                // Outside a LAD pre gate, the reported PLC value becomes the combined one.
                if (!plusFragment.IsPreGateInLad(part))
                {
                    rloFromPlc = rloAfter;
                }
                // A negation that was folded into the relation is undone here, so the part status
                // shows the un-negated result.
                if (relationNeedsToBeNegated)
                {
                    rloAfter = plusFragment.PartStatusCalculator.Negate(rloAfter);
                }
                partStatus = new PartStatusAndRlo(rloAfter, rloFromPlc);
            }
            in1ConvertOperand.SrcOperand.Attach(wIn1);
            in2ConvertOperand.SrcOperand.Attach(wIn2);
            // For non-VARIANT compares the RLO is the AND of the part RLO and both conversion
            // RLOs. Example: if one input conversion failed with RLO false, the result is false.
            // VARIANT compares use the part RLO alone.
            if (baseClass != TypeClass.VARIANT)
            {
                plusFragment.DebugRlo = plusFragment.PartStatusCalculator.And(new IDebugOperand[] { partStatus.RloAfterPart, in1ConvertOperand.RloAfterConvert, in2ConvertOperand.RloAfterConvert });
            }
            else
            {
                plusFragment.DebugRlo = partStatus.RloAfterPart;
            }
            // A combined or negated status attaches the part status value to the part. Otherwise
            // the new DebugRlo itself is attached.
            if ((condiFlags != CalculationFlags.None) | relationNeedsToBeNegated)
            {
                partStatus.PartStatusValue.Attach(part);
            }
            else
            {
                plusFragment.DebugRlo.Attach(part);
            }
            // Storing and freeing must come after every statement above, because the temps are
            // released against the fragment's last statement.
            Store(conOut, plusFragment);
            tempIdentProvider.FreeUsedNatives(plusFragment.LastStatement);
            FreePinTempNativeIdents(conOut, plusFragment.LastStatement);
        }

        /// <summary>
        /// A null connection or fragment returns without emitting anything.
        /// </summary>
        static public void ContactIn(IFLDPartConnection con, IFLDCodeFragment fragment)
        {
            if( con == null )
            {
                return;
            }
            if( fragment == null )
            {
                return;
            }
            IFLDPlusFragment plusFragment = (IFLDPlusFragment)fragment;
            // Negation of the pin and of the operand cancel each other. For example, both negated
            // gives a plain, non-negated read.
            bool negated = con.Negated ^ IsOperandNegated(con);
            PlusOperator plusOp = PlusOperator.None;
            IFLDWire wIn = con.Part.AccessHelper.GetWire(PinNames.LiteralOrTIn1);

            // When the input comes from another part rather than the power line, that part's input
            // statement is emitted first so the RLO is already set.
            if (!con.Wire.Powerline)
            {
                GenerateInputStatement(con, plusFragment);
            }

            // When the LiteralOrTIn1 wire has no operand, plusOp stays None and DebugRlo is left
            // unchanged.
            IOperand cmpLit = wIn.PlusGeneratorWireData().Reference.Operand;
            IDebugOperand rloBeforeThis = null;
            if (cmpLit != null)
            {
                // The gate picks the operator from the power line state, the effective negation
                // and the operand type. DebugRlo becomes the previous DebugRlo combined with the
                // operand's bool value through that same operator.
                plusOp = con.Part.Gate.GetPlusLogicInOperator(con.Wire.Powerline, negated, cmpLit.Type.TypeClass);

                rloBeforeThis = plusFragment.DebugInfo.ReadBoolOperand(wIn);
                rloBeforeThis.Attach(wIn, TypeClass.BOOL);
                plusFragment.DebugRlo = plusFragment.PartStatusCalculator.CalculateLogic(plusOp, plusFragment.DebugRlo, rloBeforeThis);         
            }
            // The operand is referenced with the wire's reverse lookup id. The debug operand is
            // linked to the real statement only when it was read above.
            var stmt = plusFragment.Generates(plusOp, con, cmpLit.ToReference(wIn.GetReverseLookupUId()));
            if(rloBeforeThis!=null)
            {
                rloBeforeThis.LinkInputOperandToRealStatement(stmt.ToRealStatement());
            }
        }        
    }
}
