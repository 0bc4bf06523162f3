/*
 * A semantic rule that reports a DataTypeNotAllowed error when the current node's identifier is
 * wired to an F-pin but its data type cannot be used on the owning CPU. Check stores the context
 * and a fresh result list in fields, so each call overwrites the previous call's state, and then
 * CheckDataType runs the checks. The checks depend on whether the CPU type information is classic
 * or plus. Classic CPUs reject every elementary member outright. Plus CPUs accept elementary
 * members and members of failsafe-compliant UDTs, but reject structs. For a member of a
 * non-compliant UDT, plus CPUs search that UDT's members, recursively, for an unusable type. Each
 * call produces at most one entry.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.SharedLogic;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


    using Siemens.Welrator.Safety.Interface;


    internal class CheckDataTypes : ISemanticRule
    {
        public CheckDataTypes(IFailsafeKnowHow failsafeKnowHow, PinLogic pinLogic)
        {
            // Only failsafeKnowHow is null-checked; it is needed for every type decision below.
            if (failsafeKnowHow == null)
            {
                throw new ArgumentNullException(nameof(failsafeKnowHow));
            }

            m_FailsafeKnowHow = failsafeKnowHow;
            m_PinLogic = pinLogic;
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            CheckDataType();

            return m_Result;
        }

        private void CheckDataType()
        {
            m_Result = new List<IFeedbackEntry>();

            var node = m_Context.CurrentNode;

            // Nodes without an ident, or not connected to an F-pin according to PinLogic, get no
            // check and an empty result.
            if (node.HasIdent && m_PinLogic.IsConnectedToFPin(m_Context))
            {
                var ident = node.Ident;

                // The explicit cast throws InvalidCastException if the block's CPU is not an
                // IProgrammableDevice.
                var cpu = ((IProgrammableDevice)ident.BlockParent.Cpu);

                var isClassic = cpu.TypeInformation.IsClassic;
                var isPlus = cpu.TypeInformation.IsPlus;

                var isElementaryMember = ident.IsAnyKindContaining(IdentKind.ElementaryMember);

                // A CPU that is neither classic nor plus is never checked and produces no entry.
                if (isClassic)
                {
                    if (isElementaryMember || ident.OperandType == TypeClass.Unknown || !m_FailsafeKnowHow.CanUseDataType(ident.OperandType)
                        || IsInvalidArrayType(ident))
                    {
                        AddFeedbackEntry(node);

                        return;
                    }
                }
                else if (isPlus)
                {
                    // Any one of these conditions is enough to enter the block, but each of the
                    // three tests inside decides separately whether it is really an error.
                    // Example: an elementary member of a non-compliant UDT passes the first test,
                    // because !(false || true) is false and it is not a struct, and is then
                    // reported only if UdtContainsInvalidType finds a bad type.
                    if (isElementaryMember
                        || ident.OperandType == TypeClass.Unknown
                        || ident.OperandType == TypeClass.Struct
                        || !m_FailsafeKnowHow.CanUseDataType(ident.OperandType)
                        || IsInvalidArrayType(ident))
                    {
                        var udtIsFailsafeCompliant = ident.HasUdt ? ident.Udt.IsFailsafeCompliant : false;
                        var udtIsNotFailsafeCompliant = ident.HasUdt ? !ident.Udt.IsFailsafeCompliant : false;

                        // Structs are always reported, even inside a compliant UDT. Any case that
                        // is neither an elementary member nor part of a compliant UDT is also
                        // reported here.
                        if (!(udtIsFailsafeCompliant || isElementaryMember) || ident.OperandType == TypeClass.Struct)
                        {
                            AddFeedbackEntry(node);
                            return;
                        }

                        if (udtIsNotFailsafeCompliant && isElementaryMember && this.UdtContainsInvalidType(ident.Udt))
                        {
                            AddFeedbackEntry(node);
                            return;
                        }

                        // An elementary member with no UDT is reported only when the know-how
                        // rejects its own operand type.
                        if (!ident.HasUdt && isElementaryMember && !m_FailsafeKnowHow.CanUseDataType(ident.OperandType))
                        {
                            this.AddFeedbackEntry(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the message argument. Elementary members and TypedVoid are named by variable
        /// name, and all other cases by the operand type's enum name.
        /// </summary>
        private static string GetDataTypeOrVariableName(IFNode node)
        {
            if (node.Ident.IsAnyKindContaining(IdentKind.ElementaryMember) || node.Ident.OperandType == TypeClass.TypedVoid)
                return node.Ident.VariableName;
            else
                return node.Ident.OperandType.ToString();
        }

        /// <summary>
        /// Only arrays that expose a member are inspected. The member's type data is validated as a
        /// non-array, using its own operand type and section. If the block has no interface type
        /// supplier, the array counts as valid.
        /// </summary>
        private bool IsInvalidArrayType(IIdentWrapper ident)
        {
            if (ident.OperandType == TypeClass.Array && ident.HasMember)
            {
                var typeSupplier = this.m_FailsafeKnowHow.GetBlockItfTypeSupplier(ident.Member.Block);

                if (typeSupplier != null)
                {
                    return !typeSupplier.IsSupported(ident.Member.TypeData, isArray: false, checkType: ident.Member.TypeData.OperandType, section: ident.Member.Section, out _);
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first search that returns true at the first elementary member whose type is a
        /// struct or is rejected by the know-how. It checks direct elementary members before
        /// descending into nested UDTs. A UDT with no members and no nested UDTs is valid.
        /// </summary>
        private bool UdtContainsInvalidType(IUdt udt)
        {
            foreach (var member in udt.TypeInterface.AllElementaryMembers)
            {
                var type = member.TypeData.OperandType;

                if (!this.m_FailsafeKnowHow.CanUseDataType(type) || type == TypeClass.Struct)
                    return true;
            }

            foreach (var nestedUdt in udt.TypeInterface.AllNestedUdts)
            {
                if (this.UdtContainsInvalidType(nestedUdt))
                    return true;
            }

            return false;
        }

        private void AddFeedbackEntry(IFNode node)
        {
            // Entries are always errors, tied to the current F-block and to the node's editor
            // location.
            var newEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error, FeedbackMessage.DataTypeNotAllowed,
                                                                    m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), new object[] { GetDataTypeOrVariableName(node) });
            m_Result.Add(newEntry);
        }


        private readonly IFailsafeKnowHow m_FailsafeKnowHow;
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
        private readonly PinLogic m_PinLogic;
    }
}
