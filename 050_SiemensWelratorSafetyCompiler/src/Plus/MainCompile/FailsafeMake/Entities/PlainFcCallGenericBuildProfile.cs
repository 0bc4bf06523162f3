/*
 * Builds a call to a plain FC in two stages. DoOutSideSectionWork creates a virtual outside
 * parameter for each child of the FC's Input, InOut and Output sections and records it in
 * DataMembers together with its coded member. AddParametersOfCall then emits one parameter-move
 * macro for each Inout outside parameter, wires it to a reference to the coded member, and inserts
 * separator macros between the moves. The Try methods answer lookups from the same DataMembers
 * map, so they expect the outside sections to be built first.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using IFCompilerIntrinsicInstruction = global::Siemens.Welrator.Safety.Interface.FailsafeLibrary.IFCompilerIntrinsicInstruction;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class PlainFcCallGenericBuildProfile : FcCallGenericBuildProfile
    {
        readonly IInterfaceValueFactory m_InterfaceValueFactory;

        /// <summary>
        /// Each virtual outside parameter maps to its coded member; BuildOutsideSection stores null
        /// as the plain member of every entry it adds.
        /// </summary>
        private Dictionary<IInterfaceParameter, DataMemberTuple> m_DataMembers;

        public PlainFcCallGenericBuildProfile(IFFunction fc, IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> instructionParameterFactory, IInstructionCollection parent, IPlainFcCallMacroLoader plainFcCallMacroLoader
            , IInterfaceValueFactory interfaceValueFactory)
            : base(fc, instructionFactory, instructionParameterFactory, parent, plainFcCallMacroLoader)
        {
            m_InterfaceValueFactory = interfaceValueFactory;
        }

        private Dictionary<IInterfaceParameter, DataMemberTuple> DataMembers
        {
            get { return m_DataMembers ?? (m_DataMembers = new Dictionary<IInterfaceParameter, DataMemberTuple>()); }
        }

        public override bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember)
        {
            // The indexer throws KeyNotFoundException for a parameter that BuildOutsideSection did
            // not create, rather than returning false.
            dataMember = DataMembers[interfaceParameter].CodedDataMember;
            return dataMember != null;
        }

        public override bool TryGetMappedParameter(ICompileInterfaceMember dataMember, out IInterfaceParameter parameter)
        {
            // Matches by member name, not by reference. DefaultIfEmpty yields null when nothing
            // matches, but Single throws InvalidOperationException if two entries share the name.
            parameter = DataMembers.Where(x => x.Value.CodedDataMember.Name == dataMember.Name).Select(x => x.Key).DefaultIfEmpty().Single();
            return parameter != null;
        }

        public override bool IsCall
        {
            get { return true; }
        }

        public override bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember)
        {
            // HasPlainDataMember is checked before PlainDataMember is read; a missing or null
            // plain member both yield false.
            plainDataMember = DataMembers[interfaceParameter].HasPlainDataMember ? DataMembers[interfaceParameter].PlainDataMember : null;
            return plainDataMember != null;
        }


        void BuildOutsideSection(IBlockInterface blockInterface, IEnumerable<ICompileInterfaceMember> section, string sectionFormat, IEnumerable<IInstructionParameter> relatedParameters)
        {
            // The counter runs across one section and restarts at zero on each call, so indices
            // are unique only within a section.
            int i = 0;
            foreach(var codedChild in section)
            {
                // The name is built as type string, member name, underscore, section label and
                // index; for example, the third Input child named Speed becomes "<type>Speed_IN2".
                var inputName = string.Format("{0}{1}_{2}{3}",
                                              ParameternameConventions.MapDatatypeToString(new DataType(codedChild.TypeData.OperandType, null)),
                                              codedChild.Name, sectionFormat, i++);
                var inputValue = BuildVirtualParameter<IInterfaceParameter>(
                    inputName, relatedParameters, ValueChanged, blockInterface);

                // OutsideParameters and DataMembers both receive the new parameter, so later
                // lookups by parameter find its coded member.
                OutsideParameters.Add(inputValue);
                DataMembers.Add(inputValue, new DataMemberTuple(codedChild, null));
            }
        }

        protected override void AddParametersOfCall()
        {
            // Only outside parameters whose InterfaceType is Inout get a move. ToArray fixes the
            // order, so LastOrDefault and the loop see the same sequence.
            var fcParameters = OutsideParameters.Where(t => t.InterfaceType == InterfaceType.Inout).ToArray();
            var lastParameter = fcParameters.LastOrDefault();
            foreach (var parameter in fcParameters)
            {
                LoadMacroAndWireParameter(parameter);
                // Comparing against the last parameter places separators only between moves; three
                // parameters emit P1, separator, P2, separator, P3.
                if (parameter != lastParameter)
                    InsertSeperator();
            }
        }

        protected override void DoOutSideSectionWork()
        {
            var compileInterface = CodeBlock.CompileInterface;
            var blockInterface = CodeBlock.BlockInterface;

            // The snapshot is taken before the three sections are built, so parameters added below
            // are not part of the related-parameter list passed to them.
            var outsideParameters = OutsideParameters.Cast<IInstructionParameter>().ToList();
            // The order Input, InOut, Output fixes the order of OutsideParameters and therefore
            // the order in which the call's moves are emitted.
            BuildOutsideSection(blockInterface, compileInterface.GetSection(Section.Input).Children, "IN", outsideParameters);
            BuildOutsideSection(blockInterface, compileInterface.GetSection(Section.InOut).Children, "INOUT", outsideParameters);
            BuildOutsideSection(blockInterface, compileInterface.GetSection(Section.Output).Children, "OUT", outsideParameters);
        }

        private void InsertSeperator()
        {
            // The separator macro is wrapped in an instruction and appended to the current
            // section, between two parameter moves.
            var fcSeperatorMacro = PlainFcCallMacroLoader.LoadFcSeperator();
            var instrSep = GetMacroInstructionFor(fcSeperatorMacro);
            GetSection().Add(instrSep);
        }

        private void LoadMacroAndWireParameter(IInterfaceParameter interfaceParameter)
        {
            var codedMember = DataMembers[interfaceParameter].CodedDataMember;
            // The coded member's section chooses both the macro and the direction in which the
            // value flows.
            var macroInstruction = LoadParameterMacro(codedMember.Section);

            if (codedMember.Section == Section.Input || codedMember.Section == Section.InOut)
            {
                // Input and InOut members copy the outside parameter's value into a reference to
                // the coded member. Single requires exactly one Input and one Output slot on the
                // macro and throws otherwise.
                macroInstruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.Input).Value = interfaceParameter.Value;
                macroInstruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.Output).Value = m_InterfaceValueFactory.CreateInterfaceValueForReference(codedMember);
            }
            else
            {
                macroInstruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.Input).Value = m_InterfaceValueFactory.CreateInterfaceValueForReference(codedMember);
                macroInstruction.InterfaceParameters.Single(t => t.Section == InterfaceSection.Output).Value = interfaceParameter.Value;
            }

            GetSection().Add(macroInstruction);
        }

        private IMacroInstruction LoadParameterMacro(Section interfaceSection)
        {
            IFCompilerIntrinsicInstruction macro;
            switch (interfaceSection)
            {
                case Section.Input:
                case Section.InOut:
                    macro = PlainFcCallMacroLoader.LoadFcMoveInAndInouts();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("interfaceSection");
            }

            return GetMacroInstructionFor(macro);
        }
    }
}
