/*
 * Builds one tracer comment line for each macro instruction and appends it to a code builder. The
 * line starts with "//ITEST:", the macro display name, and, in brackets, the gate types, macro
 * type and source and destination types. After that come the interface parameters in parentheses
 * and the protection parameters in braces, each written as Name=value. Values come from the
 * injected IMacroConvert, or "NV" when a parameter has no value. Interface parameters are grouped
 * by section in a fixed order and sorted by section index, and protection parameters are grouped
 * by kind and sorted by their type key. The trailing comma of each group is removed.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// Generates ITEST lines to enable datatracer of macros.
    /// </summary>
    internal class TestCodeMachine : ITestCodeMachine
    {
        #region Members

        /// <summary>
        /// Supplies the value text, and when it is a BrivobexBSignatureToConstantMacroConvert,
        /// rendering a B-signature value may add a constant to the block's compile interface.
        /// </summary>
        private readonly IMacroConvert m_MacroConvert;

        #endregion Members

        #region Construction

        /// <summary>
        /// Initializes a new instance of the TestCodeMachine class.
        /// </summary>
        /// <param name="macroConvert">The macro convert.</param>
        public TestCodeMachine(IMacroConvert macroConvert)
        {
            m_MacroConvert = macroConvert;
        }

        #endregion Construction

        #region ITestCodeMachine

        /// <summary>
        /// Adds an ITEST line holding the macro information.
        /// </summary>
        public void AddItestMacroInformation(StringBuilder stringBuilder, IMacroInstruction macro)
        {
            StringBuilder tracerInformation = new StringBuilder();

            TypeClass sourceType = macro.Macro.CompilerMacroInformation.SourceType;
            TypeClass destinationType = macro.Macro.CompilerMacroInformation.DestinationType;

            // For example, a macro M gives "//ITEST:M[g,a,t,s,d]", with the fields in that order.
            tracerInformation.Append(string.Format("//ITEST:{0}[{1},{2},{3},{4},{5}]", macro.Macro.DisplayName, macro.GateType, macro.AdditionalGateType, macro.Type, sourceType, destinationType));

            // The parameters are collected once, so both append steps go through the same array.
            IInstructionParameter[] parameters = macro.AllParameters.ToArray();

            AppendItfParameters(tracerInformation, parameters, macro);
            AppendProtectionParameters(tracerInformation, parameters, macro);

            // AppendLine ends each macro's tracer information with a line break.
            stringBuilder.AppendLine(tracerInformation.ToString());
        }
        #endregion
        #region Implementation
        private void AppendItfParameters(StringBuilder itestLine, System.Collections.Generic.IEnumerable<IInstructionParameter> parameters, IMacroInstruction macroInstruction)
        {
            itestLine.Append("(");
            IInterfaceParameter[] interfaceParameters = parameters.OfType<IInterfaceParameter>().ToArray();

            // Sections are written in the order Input, InOut, Output, Return, Connection, Temp,
            // Static, and parameters in any other section are left out.
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.Input), macroInstruction);
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.InOut), macroInstruction);
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.Output), macroInstruction);
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.Return), macroInstruction);
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.Connection), macroInstruction);
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.Temp), macroInstruction);
            AppendInterfaceParameter(itestLine, interfaceParameters.Where(t => t.Section == InterfaceSection.Static), macroInstruction);

            // Each value ends with a comma, so removing the last one gives "(a=1,b=2)"; with no
            // parameters the builder ends in "(", nothing is removed and "()" results.
            RemoveCommatas(itestLine);
            itestLine.Append(")");
        }

        private void AppendProtectionParameters(StringBuilder itestLine, System.Collections.Generic.IEnumerable<IInstructionParameter> parameters, IMacroInstruction macroInstruction)
        {
            itestLine.Append("{");

            // The array passed by AddItestMacroInformation is reused as it is, and any other
            // sequence is collected once so that the five queries below do not enumerate it again.
            parameters = parameters as IInstructionParameter[] ?? parameters.ToArray();

            // B-signatures are sorted by signature type and then by TempIndex, and OrderBy keeps
            // the input order for equal keys.
            parameters.OfType<IBSignatureParameter>().OrderBy(t => t.BSignatureType).ThenBy(t => t.TempIndex)
                .ForEach(t => AppendValue(itestLine, t, macroInstruction));

            parameters.OfType<IDSignatureParameter>().OrderBy(t => t.DSignatureType).ForEach(t => AppendValue(itestLine, t, macroInstruction));

            parameters.OfType<IPropagationParameter>().OrderBy(t => t.PropagationParameterType).ForEach(t => AppendValue(itestLine, t, macroInstruction));

            parameters.OfType<ITracerConstantParameter>().OrderBy(t => t.ConstantType).ForEach(t => AppendValue(itestLine, t, macroInstruction));

            parameters.OfType<ITracerExpectationParameter>().OrderBy(t => t.TracerExpectationType).ForEach(t => AppendValue(itestLine, t, macroInstruction));

            RemoveCommatas(itestLine);
            itestLine.Append("}");
        }

        private void AppendInterfaceParameter(StringBuilder itestLine, System.Collections.Generic.IEnumerable<IInterfaceParameter> interfaceParameters, IMacroInstruction macroInstruction)
        {
            // Parameters with equal section indexes keep their input order, because OrderBy is
            // stable.
            foreach (IInterfaceParameter interfaceParameter in interfaceParameters.OrderBy(t => t.SectionIndex))
            {
                AppendValue(itestLine, interfaceParameter, macroInstruction);
            }
        }

        private void AppendValue(StringBuilder itestLine, IInstructionParameter parameter, IMacroInstruction macroInstruction)
        {
            itestLine.Append(parameter.Name + "=");
            // The converter is called only for parameters that have a value.
            itestLine.Append(parameter.HasValue ? m_MacroConvert.GetValue(parameter, macroInstruction) : "NV");
            itestLine.Append(",");
        }

        private static void RemoveCommatas(StringBuilder itestLine)
        {
            // The builder is never empty here, because both callers first append "(" or "{", so
            // index Length - 1 is valid.
            if (itestLine[itestLine.Length - 1] == ',')
            {
                itestLine.Remove(itestLine.Length - 1, 1);
            }
        }
        #endregion
    }
}
