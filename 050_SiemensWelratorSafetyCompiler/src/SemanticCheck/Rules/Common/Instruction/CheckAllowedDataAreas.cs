using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Semantic rule that rejects direct periphery access, timers and counters, and operand areas
    /// not allowed in fail-safe code; at most one of these three errors is reported per node.
    /// </summary>
    [RuleSupport(HintCategory.OfflineOnlySoft, typeof(ISemanticRule))]
    class CheckAllowedDataAreas : ISemanticRule
    {
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
        /// <summary>
        /// The checks run in order periphery, timer/counter, area, and the first hit returns, so a
        /// peripheral timer access is reported only as periphery access.
        /// </summary>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Fields are reset on every call, so one instance can be reused across nodes but not
            // called concurrently.
            if (context.CurrentNode == null) throw new ArgumentException("context.CurrentNode must not be null!");

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            if (IsDirectPeripheryAccess())
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    context.Section,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.DirectPerAccNotAllowed,
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
                    m_Context.CurrentNode.Ident.VariableName);

                m_Result.Add(entry);
                return m_Result;
            }

            if (IsTimerCounterAccess())
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    context.Section,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.TimerCountersNotAllowed,
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
                    m_Context.CurrentNode.Ident.VariableName);

                m_Result.Add(entry);
                return m_Result;
            }

            if (!IsDataAreaAllowed())
            {
                IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    context.Section,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.OperandOfWrongTypeUsed,
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(m_Context.CurrentNode),
                    m_Context.CurrentNode.Ident.VariableName);
                
                m_Result.Add(entry);
                return m_Result;
            }

            return m_Result;
        }

        private bool IsDirectPeripheryAccess()
        {
            IFNode node = m_Context.CurrentNode;

            if (node.HasIdent)
            {
                ISimpleAccessWrapper simpleAccess = node.Ident as ISimpleAccessWrapper;

                if (simpleAccess != null)
                {
                    if (simpleAccess.SimAccModifier == SimpleAccessModifier.Peripheral)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Ranges Z and T are the counter and timer operand areas; any simple access to them is
        /// rejected regardless of fail-safe state.
        /// </summary>
        private bool IsTimerCounterAccess()
        {
            IFNode node = m_Context.CurrentNode;

            if (node.HasIdent)
            {
                ISimpleAccessWrapper simpleAccess = node.Ident as ISimpleAccessWrapper;

                if (simpleAccess != null)
                {
                    if (simpleAccess.Range == OperandRange.Z || simpleAccess.Range == OperandRange.T)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for nodes without an ident and for calls, so only operand accesses are
        /// judged. As a side effect it may add data type feedback to m_Result.
        /// </summary>
        private bool IsDataAreaAllowed()
        {
            IFNode node = m_Context.CurrentNode;

            if (node.HasIdent && !node.IsCall)
            {
                ISimpleAccessWrapper simpleAccess = node.Ident as ISimpleAccessWrapper;

                if (simpleAccess != null)
                {
                    // Range P is accepted here; peripheral access modifiers are already rejected
                    // earlier by IsDirectPeripheryAccess.
                    if (simpleAccess.Range == OperandRange.P)
                        return true;

                    if (simpleAccess.IsFailSafe)
                    {
                        if (simpleAccess.Range == OperandRange.I || simpleAccess.Range == OperandRange.Q)
                        {
                            //for f- peripherals
                            CheckIfTagsUseUnallowedDataTypes(node, simpleAccess, new HashSet<TypeClass>
                                {
                                    TypeClass.INT,
                                    TypeClass.DINT,
                                    TypeClass.BOOL,
                                    TypeClass.UDT
                                });
                            return true;

                        }
                    }
                }

                // The remaining checks accept the area by ident kind, operand type or
                // cross-reference kind; anything that matches none of them is reported as an
                // operand of the wrong type.
                if (node.Ident.IsAnyKindContaining(IdentKind.Symbol) ||
                    node.Ident.IsAnyKindContaining(IdentKind.Address))
                    return true;

                if (node.Ident.IsAnyKindContaining(IdentKind.Local))
                    return true;

                if (node.Ident.OperandType == TypeClass.DBNO || node.Ident.OperandType == TypeClass.PointerType)
                    return true;

                //currently we cannot determine if we have e.g. a PRB So we say all cartRefs are allowed
                if (node.HasXRefLocation) 
                {
                    if (node.XRefLocation.AccessKind == CrossRefAccessKind.Call ||
                        node.XRefLocation.AccessKind == CrossRefAccessKind.Block)
                        return true;
                }

                // For these gate types only a native ident is accepted, because the accessed DB
                // cannot be told apart from a periphery DB here.
                if (node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.PDBGATE ||
                    node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RETURNGATE)
                {
                    //we may have now a peri DB.. its not possible to check for a peri DB
                    return node.Ident.IecplIdent is INativeIdent;
                }

                if (node.Ident is ILabelWrapper)
                    return true;

                return false;
            }

            return true; //e.g. an AND operatio or somehting else
        }

        /// <summary>
        /// A non-UDT tag of a disallowed type is an error, while a UDT holding a disallowed member
        /// is only a warning. A UDT operand type is allowed on its own, so a plain UDT tag passes
        /// the first test.
        /// </summary>
        private void CheckIfTagsUseUnallowedDataTypes(IFNode node,
                                                      ISimpleAccessWrapper simpleAccess,
                                                      HashSet<TypeClass> allowedTypesForPeripheryAccess)
        {
            if (!simpleAccess.HasUdt && !allowedTypesForPeripheryAccess.Contains(simpleAccess.OperandType))
            {
               IFeedbackEntry entry = CreateErrorDataTypeForFPheriperyTagFeedback(node, simpleAccess);
               m_Result.Add(entry);
            }

            if(simpleAccess.HasUdt && HasUdtUnallowedTypesForPeripherieAccess(simpleAccess.Udt, allowedTypesForPeripheryAccess)) 
            {          
                IFeedbackEntry entry = CreateWarningDataTypeForUdtFPheriperyTagFeedback(node,simpleAccess);
                m_Result.Add(entry);              
            }
        }

        private IFeedbackEntry CreateErrorDataTypeForFPheriperyTagFeedback(IFNode node,
                                                                           ISimpleAccessWrapper simpleAccess)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                Automation.CommonServices.MessageClass.Error,
                FeedbackMessage.DifferentDataTypeInFSafeRange,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                simpleAccess.VariableName);
        }

        private IFeedbackEntry CreateWarningDataTypeForUdtFPheriperyTagFeedback(IFNode node,
                                                            ISimpleAccessWrapper simpleAccess)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                Automation.CommonServices.MessageClass.Warning,
                FeedbackMessage.UdtContainsDataTypeForbiddenInFFaultArea,
                m_Context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                simpleAccess.VariableName);
        }

        /// <summary>
        /// Recurses through nested UDTs. UDT members themselves are skipped in the member scan and
        /// covered by the nested loop, so the result is true as soon as any leaf type at any depth
        /// is outside the allowed set.
        /// </summary>
        private bool HasUdtUnallowedTypesForPeripherieAccess(IUdt udt, HashSet<TypeClass> allowedTypesForPeripheryAccess)
        {
            if (udt.TypeInterface.AllMembers.Any(x => !x.IsUdt && !allowedTypesForPeripheryAccess.Contains(x.TypeData.OperandType)))
                return true;

            foreach (IUdt childUdt in udt.TypeInterface.AllNestedUdts)
            {
                if (HasUdtUnallowedTypesForPeripherieAccess(childUdt, allowedTypesForPeripheryAccess))
                    return true;
            }

            return false;
        }
    }
}
