/*
 * Implements a compare gate. GetPlusOperator picks its Plus operator from one of three eight-slot
 * tables according to the operand type class. HasLogicalOperators and GenerationOverwritesRLO
 * decide from the type class whether generated code overwrites the RLO; for PLC_STRUCT parts they
 * substitute the operands' common type when both operands agree. CheckNode validates compare
 * nodes, and FixNode may retype integer Eq/Ne nodes of DOL units to their unordered type. For
 * storage code, PlusGenerator first emits the compare, then the last statement is rewritten into
 * its plain storing form and RLO storage statements are appended.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates
{
    internal class CompareGate : PreGate, IFLDCompareGate
    {
        /// <summary>
        /// Operator table used by GetPlusOperator when the compare type class is S7TIMER or
        /// S7COUNTER; it is indexed by the integer value of the operator logic type.
        /// </summary>
        protected PlusOperator[] m_sopArray;

        /// <summary>
        /// Operator table used by GetPlusOperator for PLC_STRUCT compares, with the same eight-slot
        /// layout as m_sopArray.
        /// </summary>
        protected PlusOperator[] m_structOpArray;

        public CompareGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            PartSelector = new PartSelectorPartAndNotPart(family.Type);
            WireSelector = new WireSelectorWireAndNotWire(family.Type);
            // All three tables share one layout: slots 0-1 hold the storing form, 2-3 its
            // negation, 4-5 the AND form and 6-7 the AND negation, so two adjacent logic type
            // values yield the same operator.
            m_opArray = new PlusOperator[]
            {
                PlusOperator.STORING,      // 221
                PlusOperator.STORING,      // 221
                PlusOperator.STORING_NOT,  // 222
                PlusOperator.STORING_NOT,  // 222
                PlusOperator.AND,          // 223
                PlusOperator.AND,          // 223
                PlusOperator.AND_NOT,      // 224
                PlusOperator.AND_NOT,      // 224
            };
            m_sopArray = new PlusOperator[]
            {
                PlusOperator.STORING_CMP,      // 301
                PlusOperator.STORING_CMP,      // 301
                PlusOperator.STORING_CMP_NOT,  // 302
                PlusOperator.STORING_CMP_NOT,  // 302
                PlusOperator.AND_CMP,          // 303
                PlusOperator.AND_CMP,          // 303
                PlusOperator.AND_CMP_NOT,      // 304
                PlusOperator.AND_CMP_NOT,      // 304
            };
            m_structOpArray = new PlusOperator[]
            {
                PlusOperator.STORING_UDC,      // 410
                PlusOperator.STORING_UDC,      // 410
                PlusOperator.STORING_UDC_NOT,  // 411
                PlusOperator.STORING_UDC_NOT,  // 411
                PlusOperator.AND_UDC,          // 412
                PlusOperator.AND_UDC,          // 412
                PlusOperator.AND_UDC_NOT,      // 413
                PlusOperator.AND_UDC_NOT       // 413
            };
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // partUID is not used; the attributes depend only on the net.
            return GetNewGenericTemplatedPartAttributes(net);
        }

        public override int GetFamilyPinNumber(int sonNumber)
        {
            // Son numbers map one to one onto family pin numbers, so son 2 is pin 2.
            return sonNumber;
        }

        public override PlusOperator GetPlusOperator(OperatorLogicType ot, TypeClass opt)
        {
            // Timers and counters take the compare table, PLC_STRUCT takes the struct table, and
            // every other type class takes the general m_opArray. A logic type whose integer value
            // is 8 or more throws IndexOutOfRangeException. Example: S7TIMER with (int)ot == 5
            // returns AND_CMP.
            if (opt == TypeClass.S7TIMER || opt == TypeClass.S7COUNTER)
            {
                return m_sopArray[(int)ot];
            }
            if (opt == TypeClass.PLC_STRUCT)
            {
                return m_structOpArray[(int)ot];
            }
            return m_opArray[(int)ot];
        }

        public override bool HasLogicalOperators(IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            // For PLC_STRUCT parts, wires 1 and 2 of the FrstOprnd pin are resolved to types
            // through the ident info. Their client data must be IPlusGeneratorWireData, or the
            // cast throws. Only when both types are the same does that type replace PLC_STRUCT. So
            // two BOOL operands give GenerationOverwritesRLO(BOOL) true and a result of false,
            // while mismatched operands keep PLC_STRUCT and return true.
            TypeClass sourceType = part.SrcType;
            if (TypeClass.PLC_STRUCT == sourceType)
            {
                var wire1 = part.AccessHelper.GetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.FrstOprnd, 1);
                var wire2 = part.AccessHelper.GetWire(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.FrstOprnd, 2);
                var type1 = part.Net.Dependency.IdentInfo.TypeFromIdent(((IPlusGeneratorWireData)wire1.ClientData).Reference.Ident);
                var type2 = part.Net.Dependency.IdentInfo.TypeFromIdent(((IPlusGeneratorWireData)wire2.ClientData).Reference.Ident);
                if (type1 == type2)
                {
                    sourceType = type1;
                }
            }
            return !GenerationOverwritesRLO(sourceType);
        }

        public override bool GenerationOverwritesRLO(IFLDNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            bool result = false;
            TypeClass typeClass = node.Part.SrcType;
            // As in HasLogicalOperators, a PLC_STRUCT node is retyped only when the first son and
            // its right sibling both carry an operand of the same type class. Here type classes
            // are compared, not type objects, and any missing link in the chain leaves PLC_STRUCT.
            if (TypeClass.PLC_STRUCT == typeClass && node.First != null &&
                node.First.TreeReference != null && node.First.TreeReference.Operand != null &&
                node.First.Right != null && node.First.Right.TreeReference != null && node.First.Right.TreeReference.Operand != null &&
                node.First.TreeReference.Operand.Type.TypeClass == node.First.Right.TreeReference.Operand.Type.TypeClass)
            {
                typeClass = node.First.TreeReference.Operand.Type.TypeClass;
            }
            // Negated nodes use the wider MustGenerateNOTIfNegated list instead. Example: a
            // negated LONGINT compare returns true, while a non-negated one returns false.
            if (node.Negated)
            {
                result = MustGenerateNOTIfNegated(typeClass);
            }
            else
            {
                result = GenerationOverwritesRLO(typeClass);
            }
            return result;
        }

        /// <summary>
        /// True only for the seven listed type classes; every other class, PLC_STRUCT included,
        /// yields false. It serves non-negated nodes and HasLogicalOperators.
        /// </summary>
        internal bool GenerationOverwritesRLO(TypeClass ot)
        {
            switch (ot)
            {
                case TypeClass.BOOL:
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                case TypeClass.CHAR:
                case TypeClass.PROXY:
                case TypeClass.WORD_ARRAY:
                case TypeClass.WORD_STRUCT:
                    return true;
                case TypeClass.PLC_STRUCT:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Consulted for negated nodes. It returns true for all seven classes of
        /// GenerationOverwritesRLO plus LONGINT, REAL, WORD, PLC_STRUCT, UDINT and BYTE_ARRAY, and
        /// false for anything else.
        /// </summary>
        public bool MustGenerateNOTIfNegated(TypeClass compareType)
        {
            bool result;
            switch (compareType)
            {
                case TypeClass.BOOL:
                case TypeClass.LONGINT:
                case TypeClass.REAL:
                case TypeClass.STRING:
                case TypeClass.CHAR:
                case TypeClass.WORD:
                case TypeClass.PLC_STRUCT:
                case TypeClass.UDINT:
                case TypeClass.BYTE_ARRAY:
                case TypeClass.WORD_ARRAY:
                case TypeClass.WORD_STRUCT:
                case TypeClass.PROXY:
                case TypeClass.WSTRING:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage result = null;
            // A compare node must have exactly two sons, and the second is reached as First.Right.
            // Each failed check produces an ErrorMessage with empty text and number 0, and once
            // result is set the later checks are skipped. CheckSubNodes therefore runs only on a
            // node whose two sons both carry a tree reference with an identifier.
            if (current.CountSons() != 2)
            {
                result = new ErrorMessage("", 0, null);
            }
            if (result == null)
            {
                IFLDNode first = current.First;
                IFLDNode right = first.Right;
                if (first.TreeReference == null || first.TreeReference.Ident == null || right.TreeReference == null || right.TreeReference.Ident == null)
                {
                    result = new ErrorMessage("", 0, null);
                }
            }
            if (result == null)
            {
                result = current.Gate.CheckSubNodes(current);
            }
            return result;
        }

        public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
        {
            // Every operand index and statement gets the part's own source type; index, totalTypes
            // and st are not consulted.
            return part.SrcType;
        }

        public override TypeClass PlusTypeConversion(IIdentInfo identInfo, TypeClass partType, IList<TypeClass> allowedTypes)
        {
            //Here the problem is the type of the DBB is UNKNOWN. Therefore the parameter partType = T_WORD. 
            //This leads to invalid type conversion op because the function tries to store the value in 
            //the allowedTypes reference. Then the function doesn't check if the type of the source is already compatible.

            //in this place we check if parType is WORD and allowedTypes contain DWORD, in the way the direct conversion from WORD to DWORD
            // wouldn't be proposed
            if (TypeClass.WORD == partType && allowedTypes.Contains(TypeClass.DWORD))
            {
                return TypeClass.DWORD;
            }
            else
                return base.PlusTypeConversion(identInfo, partType, allowedTypes);
        }

        public override void FixNode(IFLDNode node)
        {
            // Only DOL compile units are touched, and within them only integer-typed Eq or Ne
            // nodes whose first and last sons both carry an operand; all other nodes keep their
            // SrcType.
            if (node.Tree.Net.Dependency.CompileUnit.ProgrammingLanguage == ProgrammingLanguage.DOL)
            {
                //switch type to INTUNORD
                //This code is to support DOL only !!!
                IIdentInfo info = node.Tree.Net.Dependency.IdentInfo;
                if (info.IsIntType(node.SrcType))
                {
                    if (Type == GateTypeInternal.Eq || Type == GateTypeInternal.Ne)
                    {
                        if (node.First?.TreeReference?.Operand != null)
                        {
                            if (node.Last?.TreeReference?.Operand != null)
                            {
                                var first = node.First.TreeReference.Operand;
                                var second = node.Last.TreeReference.Operand;
                                var firstType = first.Type.TypeClass;
                                var secondType = second.Type.TypeClass;

                                //special handling if one of the operands is an unordered type but something different than the current node registered type
                                if (info.IsUnorderedType(firstType) || info.IsUnorderedType(secondType))
                                {
                                    //ensure the bit lengths of all three operands
                                    var curNodeTypeBitLen = info.BitLength(node.SrcType);
                                    var firstTypeBitLen = info.BitLength(firstType);
                                    var secondTypeBitLen = info.BitLength(secondType);
                                    // With an unordered operand, a bit-length mismatch against the
                                    // node type switches the node to its unordered counterpart.
                                    // Equal lengths convert only when both operand types are
                                    // identical, so equal-length but different operand types leave
                                    // SrcType as is. Example: a 16-bit node with a 16-bit
                                    // unordered first operand and a 32-bit second operand is
                                    // converted.
                                    if (curNodeTypeBitLen != firstTypeBitLen || curNodeTypeBitLen != secondTypeBitLen)
                                    {
                                        node.SrcType = info.UnorderedTypeFromType(node.SrcType);
                                    }
                                    else if (firstType == secondType)
                                    {
                                        // edge case: if type of the two operands match we also allow to convert the register type
                                        node.SrcType = info.UnorderedTypeFromType(node.SrcType);
                                    }
                                }
                                else if (info.IsIntType(node.SrcType) && info.IsTimeType(firstType) || info.IsTimeType(secondType))
                                {
                                    // Reached only when neither operand is unordered. Because the
                                    // outer check already proved the node is an integer type, a
                                    // time type on either operand converts the node.
                                    node.SrcType = info.UnorderedTypeFromType(node.SrcType);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }
            // A null factory throws; otherwise the factory's compare-gate check is returned for
            // every compare node.
            return factory.GetCompareGateCheck();
        }

        /// <summary>
        /// Only the negation flag is inverted, and the relation is resolved through this gate's own
        /// Type, so GetInverseRelation(false) equals GetRelation(true).
        /// </summary>
        public virtual Condition GetInverseRelation(bool bNegated)
        {
            return this.GetRelation(Type, !bNegated);
        }

        public virtual Condition GetRelation(bool bNegated)
        {
            return this.GetRelation(Type, bNegated);
        }

        /// <summary>
        /// This and the following relation and operator helpers keep no state and forward directly
        /// to the static CompareBaseGate functions.
        /// </summary>
        public Condition GetInverseRelation(Condition inRelation, bool bNegated)
        {
            return CompareBaseGate.GetInverseRelation(inRelation, bNegated);
        }

        public Condition GetRelation(GateTypeInternal type, bool bNegated)
        {
            return CompareBaseGate.GetRelation(type, bNegated);
        }

        public Condition GetRelation(Condition inRelation, bool bNegated)
        {
            return CompareBaseGate.GetRelation(inRelation, bNegated);
        }

        public Condition GetOppositeRelation(Condition inRelation, bool bNegated)
        {
            return CompareBaseGate.GetOppositeRelation(inRelation, bNegated);
        }
        public PlusOperator GetDynamicPlusOperator(PlusOperator op)
        {
            return CompareBaseGate.GetDynamicPlusOperator(op);
        }
        public override bool CanBeCalculatedByDebugInfo(TypeClass srcType)
        {
            return CompareBaseGate.CanCalulateCompare(srcType);
        }
        public override void GenerateClientStorage(IFLDNode current, IFLDPlusFragment frag, Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.IStorageGenerator storageGenerator)
        {
            // Client and ProDiag storage both go through GenerateStorage, so they emit the same
            // statements.
            GenerateStorage(current, frag, storageGenerator);
        }

        public override void GenerateProDiagClientStorage(IFLDNode current, IFLDPlusFragment frag, Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.IStorageGenerator storageGenerator)
        {
            GenerateStorage(current, frag, storageGenerator);
        }

        private static void GenerateStorage(IFLDNode current, IFLDPlusFragment frag, Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.IStorageGenerator storageGenerator)
        {
            // The output connection's Negated flag is cleared on the connection object before
            // CompareOut emits the compare.
            current.Part.AccessHelper.TryGetConnection(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.FrstXFlow, out IFLDPartConnection outPinClassicFLD);
            // remove the negation 
            outPinClassicFLD.Negated = false;
            PlusGenerator.PlusGenerator.CompareOut(outPinClassicFLD, frag);
            // CompareOut must run first. Its last appended statement is the compare, which is
            // swapped in place at index Count - 1 for the storing form built through the net's
            // extraction interface.
            var lastStatement = frag.Compiler.GetLastStatement() as IPlusStatement;
            frag.Compiler.StatementArray[frag.Compiler.StatementArray.Count - 1] = ReplaceWithLoadCompare(lastStatement,
                (plusOperator) => current.Tree.Net.Dependency.BlockLogicExtractionInterface.CreatePlusStatement(plusOperator));
            // The RLO storage statements are tagged with debug info holding the net UId and part
            // UId, and they are appended after the rewritten compare.
            var debugInfo = new Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.LanguageElement(current.Part.Net.UId, current.Part.UId);
            foreach (var storeStatement in storageGenerator.GenerateRLOStorage(debugInfo))
            {
                frag.Compiler.StatementArray.Add(storeStatement);
            }
        }

        /// <summary>
        /// Operands, types and condition are read before the switch, so they come from the original
        /// statement. A new statement is created only for the fifteen listed operators; any other
        /// operation returns the input statement itself with its own values reassigned. Example:
        /// AND_CMP_NOT yields a fresh STORING_CMP statement carrying the original operands, types,
        /// condition and lifetime bounds.
        /// </summary>
        private static IPlusStatement ReplaceWithLoadCompare(IPlusStatement compareStatement, Func<PlusOperator, IPlusStatement> plusStatementFactory)
        {
            if (plusStatementFactory == null)
            {
                throw new ArgumentNullException(nameof(plusStatementFactory));
            }
            // negated and combining compares are replaced by the plain storing compare of the same kind,
            // keeping operands, types, condition and lifetime of the original statement
            IPlusStatement loadStatement = compareStatement;
            var operands = compareStatement.Operands;
            var operandsTypes = compareStatement.Types;
            var condition = compareStatement.StatementCondition;
            switch (compareStatement.Operation)
            {
                case PlusOperator.STORING_NOT:  //222
                case PlusOperator.AND: //223
                case PlusOperator.AND_NOT: //224
                    loadStatement = plusStatementFactory(PlusOperator.STORING);
                    break;
                case PlusOperator.STORING_CMP_NOT: //302
                case PlusOperator.AND_CMP: //303
                case PlusOperator.AND_CMP_NOT: //304
                    loadStatement = plusStatementFactory(PlusOperator.STORING_CMP);
                    break;
                case PlusOperator.STORING_UDC_NOT: //411
                case PlusOperator.AND_UDC: //412
                case PlusOperator.AND_UDC_NOT: //413
                    loadStatement = plusStatementFactory(PlusOperator.STORING_UDC);
                    break;
                case PlusOperator.STORING_ARRAY_NOT: //415
                case PlusOperator.AND_ARRAY: //416
                case PlusOperator.AND_ARRAY_NOT: //417
                    loadStatement = plusStatementFactory(PlusOperator.STORING_ARRAY);
                    break;
                case PlusOperator.STORING_STRING_NOT: //419
                case PlusOperator.AND_STRING: //420
                case PlusOperator.AND_STRING_NOT: //421
                    loadStatement = plusStatementFactory(PlusOperator.STORING_STRING);
                    break;
            }
            loadStatement.Operands = operands;
            loadStatement.Types = operandsTypes;
            loadStatement.StatementCondition = condition;
            loadStatement.LifetimeStarts = compareStatement.LifetimeStarts;
            loadStatement.LifetimeEnds = compareStatement.LifetimeEnds;
            return loadStatement;
        }
    }
}
