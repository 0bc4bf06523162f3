/*
 * Serializes an instruction tree into a Bson64Writer as nested objects and arrays by visiting each
 * node. Macro and generic instructions become objects holding basic block, gate types, a nested
 * macro object and a Parameters array. A generic instruction adds a Children key whose value is
 * its section object. Sections and instruction blocks become objects whose Children array holds
 * one entry per contained instruction, in order. Objects are opened through
 * FailsafeCodedProgramExporter.BeginObject inside using blocks, and each key is written just
 * before its value.
 */
using System;

using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

using Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64;

using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport
{
    internal class ProgramInstructionsGenerator : IInstructionVisitor<Bson64Writer, bool>
    {
        private readonly BrivobexMacroConvert m_MacroConvert;
        private readonly FailsafeCodedProgramExporter m_Exporter;

        public ProgramInstructionsGenerator(BrivobexMacroConvert macroConvert, FailsafeCodedProgramExporter exporter)
        {
            if (macroConvert == null)
                throw new ArgumentNullException("macroConvert");
            if (exporter == null)
                throw new ArgumentNullException("exporter");

            m_MacroConvert = macroConvert;
            m_Exporter = exporter;
        }

        public bool Accept(Bson64Writer data, IMacroInstruction macro)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (macro == null)
                throw new ArgumentNullException("macro");

            // The return runs inside the using block, so the object scope is disposed before the
            // result reaches the caller.
            using (FailsafeCodedProgramExporter.BeginObject("IMacroInstruction", macro.Macro.Name, null, data, m_Exporter))
            {
                AddMacroData(data, macro);

                return true;
            }
        }

        private void AddMacroData(Bson64Writer data, IMacroInstruction macro)
        {
            IBasicBlock parentBasicBlock = macro.GetBasicBlock<IBasicBlock>();
            // A null id is written when there is no basic block, so the key is present in each
            // macro and generic object.
            data.AddKeyValue("BasicBlock", parentBasicBlock != null ? parentBasicBlock.Id : null);
            data.AddKeyValue("GateType", macro.GateType.ToString());
            data.AddKeyValue("AdditionalGateType", macro.AdditionalGateType.ToString());

            // The nested macro object written next is the value of this key, so nothing else may
            // be written between the two calls.
            data.AddKey("Macro");
            AddMacro(data, macro.Macro);

            data.AddKey("Parameters");

            // Every parameter gets an entry, including those without a value, whose objects then
            // hold no StringValue or Value key.
            using (FailsafeCodedProgramExporter.BeginArray(data))
            {
                foreach (IInstructionParameter param in macro.AllParameters)
                    AddParameter(param, data, macro);
            }
        }

        private void AddMacro(Bson64Writer data, IFCompilerIntrinsicInstruction macro)
        {
            using (FailsafeCodedProgramExporter.BeginObject("IFCompilerIntrinsicInstruction", macro.Name, null, data, m_Exporter))
            {
                data.AddKeyValue("Name", macro.Name);
                data.AddKeyValue("DisplayName", macro.DisplayName);
                // Guid.ToString uses the hyphenated 32-digit format, and the remaining fields are
                // likewise stored as their ToString text.
                data.AddKeyValue("BlockVersionGuid", macro.BlockVersionGuid.ToString());
                data.AddKeyValue("FunctionalSignature", macro.FunctionalSignature);
                data.AddKeyValue("LookupId", macro.CompilerMacroInformation.LookupId.ToString());
                data.AddKeyValue("SelectorId", macro.CompilerMacroInformation.SelectorId.ToString());
                data.AddKeyValue("GateType", macro.CompilerMacroInformation.GateType.ToString());
                data.AddKeyValue("FGateType", macro.CompilerMacroInformation.FGateType.ToString());
                data.AddKeyValue("SourceType", macro.CompilerMacroInformation.SourceType.ToString());
                data.AddKeyValue("DestinationType", macro.CompilerMacroInformation.DestinationType.ToString());
                data.AddKeyValue("EnoIsEnabled", macro.CompilerMacroInformation.EnoIsEnabled.ToString());
            }
        }

        private void AddParameter(IInstructionParameter instructionParameter, Bson64Writer writer, IMacroInstruction macro)
        {
            using (FailsafeCodedProgramExporter.BeginObject("IInstructionParameter", instructionParameter.Name, null, writer, m_Exporter))
            {
                if (instructionParameter.HasValue)
                {
                    // The value is stored twice: as the converter's string and as a structured
                    // value written by the exporter under the Value key.
                    writer.AddKeyValue("StringValue", m_MacroConvert.GetValue(instructionParameter, macro));

                    IValue value = instructionParameter.Value;

                    writer.AddKey("Value");
                    FailsafeCodedProgramExporter.AddValue(writer, value, m_Exporter);
                }
            }
        }

        public bool Accept(Bson64Writer data, IGenericInstruction generic)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (generic == null)
                throw new ArgumentNullException("generic");

            using (FailsafeCodedProgramExporter.BeginObject("IGenericInstruction", generic.Macro.Name, null, data, m_Exporter))
            {
                AddMacroData(data, generic);

                // Children here holds a single section object, not an array; that section writes
                // its own Children array, giving the nesting generic, section, instructions.
                data.AddKey("Children");

                generic.Section.Visit(this, data);

                return true;
            }
        }

        public bool Accept(Bson64Writer data, IInstructionBlock block)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (block == null)
                throw new ArgumentNullException("block");

            // The fixed name Instructions is passed for every block.
            using (FailsafeCodedProgramExporter.BeginObject("InstructionBlock.Instructions", "Instructions", null, data, m_Exporter))
            {
                data.AddKey("Children");
                using (FailsafeCodedProgramExporter.BeginArray(data))
                {
                    foreach (IInstruction instruction in block.Instructions)
                    {
                        instruction.Visit(this, data);
                    }

                    // Returning inside both using blocks disposes the array scope first and then
                    // the object scope, closing them in reverse order of opening.
                    return true;
                }
            }
        }

        public bool Accept(Bson64Writer data, IInstructionSection section)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (section == null)
                throw new ArgumentNullException("section");

            using (FailsafeCodedProgramExporter.BeginObject("IInstructionSection", section.TreeSectionDefinition.Name, null, data, m_Exporter))
            {
                // The section type is written before Children, so it precedes the instruction
                // array in the output.
                data.AddKeyValue("SectionType", section.TreeSectionDefinition.SectionType.ToString());
                data.AddKey("Children");

                using (FailsafeCodedProgramExporter.BeginArray(data))
                {
                    foreach (IInstruction instruction in section.Instructions)
                    {
                        instruction.Visit(this, data);
                    }
                }

                return true;
            }
        }
    }
}
