/*
 * Renders an instruction tree as readable code text into a StringBuilder by visiting each node. A
 * macro instruction writes comment lines with its gate types, basic block and compiler macro data,
 * then prints the compiled macro with its parameter values filled in. A generic instruction writes
 * the same header and then visits its section. The section writes a SEC comment and visits each
 * instruction in order, while an instruction block visits its instructions with no header.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Linq;
using IBasicBlock = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.IBasicBlock;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport
{
    internal class ProgramCodeGenerator : IInstructionVisitor<StringBuilder, bool>
    {
        private readonly IMacroConvert m_MacroConvert;

        public ProgramCodeGenerator(IMacroConvert macroConvert)
        {
            if (macroConvert == null)
                throw new ArgumentNullException("macroConvert");

            m_MacroConvert = macroConvert;
        }

        public bool Accept(StringBuilder data, IMacroInstruction macro)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (macro == null)
                throw new ArgumentNullException("macro");

            // The header precedes the code, so each code fragment in the output follows the
            // description of the instruction that produced it.
            AddMacroData("MCR", data, macro);
            InsertCode(data, macro);

            return true;
        }

        private void InsertCode(StringBuilder data, IMacroInstruction macro)
        {
            StringBuilder sb = new StringBuilder();

            // The compiled macro prints into its own builder, and the result is appended as one
            // line with a trailing newline.
            macro.Macro.CompiledMacro.Print(sb, ReplaceParameters(macro));
            data.AppendLine(sb.ToString());
        }

        private IDictionary<string, string> ReplaceParameters(IMacroInstruction instruction)
        {
            IDictionary<string, string> parameterDictionary = new Dictionary<string, string>(StringComparer.Ordinal);
            // Only parameters with a value are passed. Names come from the converter and are
            // compared ordinally, so case matters, and two parameters mapping to one name make
            // Dictionary.Add throw ArgumentException.
            foreach (IInstructionParameter parameter in instruction.AllParameters.Where(t => t.HasValue))
                parameterDictionary.Add(m_MacroConvert.GetMacroParameterNameForCode(parameter),
                    m_MacroConvert.GetValue(parameter, instruction));

            return parameterDictionary;
        }

        public bool Accept(StringBuilder data, IGenericInstruction generic)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (generic == null)
                throw new ArgumentNullException("generic");

            AddMacroData("GEN", data, generic);
            // Nothing is printed from the generic's compiled macro; its content comes from
            // visiting its section, which writes the SEC line and then its instructions.
            generic.Section.Visit(this, data);

            return true;
        }

        private void AddMacroData(string type, StringBuilder data, IMacroInstruction macro)
        {
            IBasicBlock parentBasicBlock = macro.GetBasicBlock<IBasicBlock>();
            // string.Format writes a null argument as an empty string, so with no basic block the
            // line ends in BBlock= with nothing after it.
            data.AppendLine(string.Format("// {0}: Gate = {1}, FGate={2}, BBlock={3}", type, macro.GateType, macro.AdditionalGateType, parentBasicBlock != null ? parentBasicBlock.Id : null));
            // The second line, with lookup id, selector id, source and destination types and
            // EnoIsEnabled, is written only when a macro is attached.
            if (macro.Macro != null)
            {
                data.AppendLine(string.Format("// LId = {0}: SId = {1}, SRc={2}, Dst={3} Eno={4}",
                    macro.Macro.CompilerMacroInformation.LookupId,
                    macro.Macro.CompilerMacroInformation.SelectorId,
                    macro.Macro.CompilerMacroInformation.SourceType,
                    macro.Macro.CompilerMacroInformation.DestinationType,
                    macro.Macro.CompilerMacroInformation.EnoIsEnabled));
            }
        }

        public bool Accept(StringBuilder data, IInstructionBlock block)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (block == null)
                throw new ArgumentNullException("block");

            foreach (IInstruction instruction in block.Instructions)
            {
                instruction.Visit(this, data);
            }

            return true;
        }

        public bool Accept(StringBuilder data, IInstructionSection section)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (section == null)
                throw new ArgumentNullException("section");

            data.AppendLine(string.Format("// SEC: Type = {0}, Name={1}", section.TreeSectionDefinition.SectionType, section.TreeSectionDefinition.Name));
            foreach (IInstruction instruction in section.Instructions)
            {
                instruction.Visit(this, data);
            }

            return true;
        }
    }
}
