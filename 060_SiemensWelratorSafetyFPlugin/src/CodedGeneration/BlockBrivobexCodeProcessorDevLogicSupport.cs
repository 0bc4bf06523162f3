/*
 * Wraps the standard print actions of BlockBrivobexCodeProcessorLogicSupport with developer extras
 * chosen from the dev settings. The extras are start and end markers, parameter tables and itest
 * information, each written as a "//" line into the Brivobex string builder. Each property getter
 * builds a fresh base action and wraps it layer by layer, so the layer added last runs first and
 * sits outermost. SetMacroConverter has to be called before the getters are read, because the base
 * actions and the lazily created test code machine capture m_MacroConvert when they are built.
 * OnPostAttach registers the dispatch through which DevSetting resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodedGeneration
{
    /// <summary>
    ///     Logic support for code generation of block using safety coded brivobex. This logic
    ///     support adds helpful comments to the coded brivobex that can be used for debugging.
    /// </summary>
    internal class BlockBrivobexCodeProcessorDevLogicSupport : AbstractDlc, IBlockBrivobexCodeProcessorLogicSupport
    {
        /// <summary>
        /// Prefix that AddLineComment puts before every emitted line; no space follows it, so the
        /// text "START: Block" comes out as "//START: Block".
        /// </summary>
        private const string LineCommentStart = "//";
        /// <summary>
        /// Null until SetMacroConverter runs; it is handed to every new base logic support and to
        /// the test code machine.
        /// </summary>
        private IMacroConvert m_MacroConvert;

        /// <summary>
        ///     Gets the dev setting.
        /// </summary>
        private IFailsafeDevSetting DevSetting => Resolve<IFailsafeDevSetting>();

        private BlockBrivobexCodeProcessorDevLogicSupport()
        {
        }

        /// <summary>
        /// Built on first use and then reused, so a converter set after that first use does not
        /// reach it.
        /// </summary>
        private ITestCodeMachine m_TestCodeMachine;

        /// <summary>
        /// Gets the test code machine.
        /// </summary>
        private ITestCodeMachine TestCodeMachine
        {
            // Creates the machine with the converter current at first access and caches it for all
            // later calls.
            get { return m_TestCodeMachine ?? (m_TestCodeMachine = new TestCodeMachine(m_MacroConvert)); }
        }

        /// <summary>
        ///     Called after plug-in attach.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // DevSetting resolves IFailsafeDevSetting through this registration, so the print
            // action getters only work after attach.
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        /// <summary>
        ///     Sets the macro converter.
        /// </summary>
        /// <param name="macroConvert">The macro convert.</param>
        /// <returns>the block brivobex code processor logic support.</returns>
        public IBlockBrivobexCodeProcessorLogicSupport SetMacroConverter(IMacroConvert macroConvert)
        {
            // Overwrites any earlier converter; later getter reads and a not-yet-created test code
            // machine pick up this value.
            m_MacroConvert = macroConvert;
            // Returns this instance so the call can be chained straight into reading one of the
            // print actions.
            return this;
        }

        /// <summary>
        /// Gets the print macro code action.
        /// </summary>
        public Action<IMacroMachineData, IMacroInstruction> PrintMacroCodeAction
        {
            get
            {
                // The flags imply each other downward: specific type info forces type info, which
                // forces operation info; with only PrintSpecificTypeInfoToWriter on, all three are
                // true.
                bool printSpecificTypeInfo =
                    DevSetting.IsDeveloperSettingActive(DevelopmentSettings
                        .PrintSpecificTypeInfoToWriter);
                bool printTypeInfo =
                    DevSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintTypeInfoToWriter) ||
                    printSpecificTypeInfo;
                bool printOperationInfo =
                    DevSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintOperationInfo) ||
                    printTypeInfo;
                Action<IMacroMachineData, IMacroInstruction> printMacroCode =
                    new BlockBrivobexCodeProcessorLogicSupport(m_MacroConvert).PrintMacroCodeAction;

                //Add parameters to target block.
                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.AddDebugInterfaceParameters))
                {
                    // Replaces the base action rather than wrapping it, so the macro's own code is
                    // no longer printed; only its unvalued data-type parameters are collected, and
                    // the wrappers below still apply.
                    printMacroCode = AddParametersToTargetBlock;
                }

                //debug
                if (printTypeInfo || printOperationInfo)
                {
                    // The previous delegate is copied into a local because the lambda would
                    // otherwise read the reassigned printMacroCode and call itself endlessly.
                    Action<IMacroMachineData, IMacroInstruction> printMacroCodeCurrent = printMacroCode;
                    printMacroCode = (macroMachineData, macro) =>
                    {
                        // printTypeInfo and printSpecificTypeInfo are captured as values, so
                        // settings are read once per getter call; a changed setting needs a new
                        // read of the property.
                        AddTreeInfo(macroMachineData.Brivobex, macro.AllParameters.ToList(), printTypeInfo,
                            printSpecificTypeInfo);
                        printMacroCodeCurrent(macroMachineData, macro);
                    };
                }

                // Macros get only a START line, unlike generic instructions, which are also closed
                // with an END line.
                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.AddDebugInformation))
                {
                    Action<IMacroMachineData, IMacroInstruction> printMacroCodeCurrent = printMacroCode;
                    printMacroCode = (macroMachineData, macro) =>
                    {
                        AddLineComment(macroMachineData.Brivobex,
                            string.Format("START: Macro GateType={0} InstructionType={1} Name = {2}",
                                macro.GateType, (macro as IInstruction).Type, macro.Macro.DisplayName));
                        printMacroCodeCurrent(macroMachineData, macro);
                    };
                }

                // Added last, so it is outermost: with every setting on, each macro prints itest
                // information, then START, then the parameter table, then the inner action.
                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintItestInformation))
                {
                    Action<IMacroMachineData, IMacroInstruction> printMacroCodeCurrent = printMacroCode;
                    printMacroCode = (macroMachineData, macro) =>
                    {
                        TestCodeMachine.AddItestMacroInformation(macroMachineData.Brivobex, macro);
                        printMacroCodeCurrent(macroMachineData, macro);
                    };
                }

                // A new delegate chain is built on every property read; callers should keep the
                // result rather than re-read the property per instruction.
                return printMacroCode;
            }
        }

        /// <summary>
        ///     Gets the generic code print action.
        /// </summary>
        public Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>>
            PrintGenericCodeAction
        {
            get
            {
                // There is no interface-parameter replacement here, so the base generic print
                // always runs inside the wrappers.
                Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>
                    > printGenericCode = new BlockBrivobexCodeProcessorLogicSupport(m_MacroConvert).PrintGenericCodeAction;

                bool printSpecificTypeInfo =
                    DevSetting.IsDeveloperSettingActive(DevelopmentSettings
                        .PrintSpecificTypeInfoToWriter);
                bool printTypeInfo =
                    DevSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintTypeInfoToWriter) ||
                    printSpecificTypeInfo;
                bool printOperationInfo =
                    DevSetting.IsDeveloperSettingActive(DevelopmentSettings.PrintOperationInfo) ||
                    printTypeInfo;

                if (printTypeInfo || printOperationInfo)
                {
                    Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>
                        > printGenericCodeCurrent = printGenericCode;
                    printGenericCode =
                        (macroMachineData, genericInstruction, visitor) =>
                        {
                            // Parameters are read through the instruction's IMacroInstruction view
                            // for the table.
                            AddTreeInfo(macroMachineData.Brivobex,
                                (genericInstruction as IMacroInstruction).AllParameters.ToList(),
                                printTypeInfo,
                                printSpecificTypeInfo);
                            printGenericCodeCurrent(macroMachineData, genericInstruction, visitor);
                        };
                }

                // This layer wraps the table layer, so START precedes the parameter table and END
                // follows all nested output, including any visited children.
                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.AddDebugInformation))
                {
                    Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>
                        > printGenericCodeCurrent = printGenericCode;
                    printGenericCode =
                        (macroMachineData, genericInstruction, visitor) =>
                        {
                            AddLineComment(macroMachineData.Brivobex,
                                string.Format("START: {0} GateType={1} InstructionType={2}",
                                    genericInstruction.IsCall ? "Call" : "Generic",
                                    (genericInstruction as IMacroInstruction).GateType,
                                    (genericInstruction as IInstruction).Type));

                            printGenericCodeCurrent(macroMachineData, genericInstruction, visitor);

                            // "END:" is padded with three spaces to the length of "START: ", so
                            // paired markers line up in the output.
                            AddLineComment(macroMachineData.Brivobex,
                                string.Format("END:   {0} GateType={1} InstructionType={2}",
                                    genericInstruction.IsCall ? "Call" : "Generic",
                                    (genericInstruction as IMacroInstruction).GateType,
                                    (genericInstruction as IInstruction).Type));
                        };
                }
                return printGenericCode;
            }
        }

        /// <summary>
        ///     Gets the block code print action.
        /// </summary>
        public Action<IMacroMachineData, IInstructionBlock, IInstructionVisitor<IMacroMachineData, bool>>
            PrintBlockCodeAction
        {
            get
            {
                Action<IMacroMachineData, IInstructionBlock, IInstructionVisitor<IMacroMachineData, bool>
                    > printBlockCode = new BlockBrivobexCodeProcessorLogicSupport(m_MacroConvert).PrintBlockCodeAction;

                // Blocks only get START/END markers; no parameter table is printed for them.
                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.AddDebugInformation))
                {
                    Action<IMacroMachineData, IInstructionBlock, IInstructionVisitor<IMacroMachineData, bool>
                        > printBlockCurrent = printBlockCode;
                    printBlockCode =
                        (macroMachineData, block, visitor) =>
                        {
                            AddLineComment(macroMachineData.Brivobex, "START: Block");
                            printBlockCurrent(macroMachineData, block, visitor);
                            AddLineComment(macroMachineData.Brivobex, "END:   Block");
                        };
                }
                return printBlockCode;
            }
        }

        /// <summary>
        ///     Gets the section code print action.
        /// </summary>
        public Action<IMacroMachineData, IInstructionSection, IInstructionVisitor<IMacroMachineData, bool>
            > PrintSectionCodeAction
        {
            get
            {
                Action<IMacroMachineData, IInstructionSection, IInstructionVisitor<IMacroMachineData, bool>
                    > printSectionCode = new BlockBrivobexCodeProcessorLogicSupport(m_MacroConvert)
                        .PrintSectionCodeAction;

                if (DevSetting.IsDeveloperSettingActive(DevelopmentSettings.AddDebugInformation))
                {
                    Action<IMacroMachineData, IInstructionSection, IInstructionVisitor<IMacroMachineData, bool>
                        > printSectionCodeCurrent = printSectionCode;
                    printSectionCode =
                        (macroMachineData, section, visitor) =>
                        {
                            AddLineComment(macroMachineData.Brivobex,
                                string.Format("START: Section {0} InstructionType={1} SectionType={2}",
                                    section.TreeSectionDefinition.Name, (section as IInstruction).Type,
                                    section.TreeSectionDefinition.SectionType));
                            printSectionCodeCurrent(macroMachineData, section, visitor);
                            // The END line carries only the section name, not the instruction or
                            // section type.
                            AddLineComment(macroMachineData.Brivobex, "END:   Section " + section.TreeSectionDefinition.Name);
                        };
                }
                return printSectionCode;
            }
        }

        /// <summary>
        ///     Adds the method parameters to target block.
        /// </summary>
        /// <param name="macroMachineData">The macro machine data.</param>
        /// <param name="macro">The macro.</param>
        private void AddParametersToTargetBlock(IMacroMachineData macroMachineData, IMacroInstruction macro)
        {
            //create target interface
            foreach (IDataTypeParameter parameter in
                macro.AllParameters.Where(t => !t.HasValue).OfType<IDataTypeParameter>())
            {
                // Only parameters without a value that are data-type parameters become interface
                // candidates; valued ones are skipped.
                macroMachineData.InterfaceCandidates.Add(parameter);
            }
        }

        /// <summary>
        ///     Adds the tree information.
        /// </summary>
        /// <param name="stringBuilder">The string builder.</param>
        /// <param name="allParameters">All parameters.</param>
        /// <param name="printTypeInfo">if set to <c>true</c> [print type information].</param>
        /// <param name="printSpecificTypeInfo">if set to <c>true</c> [print specific type information].</param>
        private void AddTreeInfo(
            StringBuilder stringBuilder,
            List<IInstructionParameter> allParameters,
            bool printTypeInfo,
            bool printSpecificTypeInfo)
        {
            // An instruction without parameters writes nothing, not even the dashed border lines.
            if (allParameters.Count == 0)
            {
                return;
            }

            AddMacroParameterTable(stringBuilder, allParameters, printTypeInfo, printSpecificTypeInfo);
        }

        /// <summary>
        ///     Adds the macro parameter table.
        /// </summary>
        /// <param name="stringBuilder">The string builder.</param>
        /// <param name="allParameters">All parameters.</param>
        /// <param name="printTypeInfo">if set to <c>true</c> [print type information].</param>
        /// <param name="printSpecificTypeInfo">if set to <c>true</c> [print specific type information].</param>
        private void AddMacroParameterTable(
            StringBuilder stringBuilder,
            IEnumerable<IInstructionParameter> allParameters,
            bool printTypeInfo, bool printSpecificTypeInfo)
        {
            string[][] table;
            // Specific and plain type modes give four columns (parameter type, value type, name,
            // value); otherwise only name and value are shown.
            if (printSpecificTypeInfo)
            {
                table = allParameters.Select(x => new[]
                 {ExtractSpecificParameterTypeName(x), ExtractSpecificValueType(x), x.Name, ExtractValue(x)}).ToArray();
            }
            else if (printTypeInfo)
            {
                table = allParameters.Select(x => new[]
                {ExtractParameterTypeName(x), ExtractValueType(x), x.Name, ExtractValue(x)}).ToArray();
            }
            else
            {
                table = allParameters.Select(x => new[] {x.Name, ExtractValue(x)}).ToArray();
            }

            PrintTable(stringBuilder, table);
        }

        /// <summary>
        ///     Extracts the value from the given parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>the value as a string.</returns>
        private string ExtractValue(IInstructionParameter parameter)
        {
            if (!parameter.HasValue)
            {
                // Twelve dashes stand in for a missing value; every cell is at least ten wide, so
                // the placeholder keeps rows readable.
                return "------------";
            }
            return ValueToDebugString(parameter.Value);
        }

        /// <summary>
        ///     Extracts the value type of the value within the given parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>the type name of the parameter value.</returns>
        private string ExtractValueType(IInstructionParameter parameter)
        {
            if (!parameter.HasValue)
            {
                return "------------";
            }
            // Runtime type name of the value object, without namespace.
            return parameter.Value.GetType().Name;
        }

        /// <summary>
        ///     Extracts the specific value type of the value within the given parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>the type name of the parameter value.</returns>
        private string ExtractSpecificValueType(IInstructionParameter parameter)
        {
            IValue value = parameter.HasValue ? parameter.Value : null;
            if (value == null)
            {
                return "------------";
            }

            // Flag letters are concatenated without separators: a constant interface value that
            // has an instance yields "(ICnst)", giving "<TypeName> <ValueType> (ICnst)".
            string valueInfo = value is IHasInstance ? "I" : "";
            string underlyingType = "------------";

            IInterfaceValue interfaceValue = value as IInterfaceValue;
            if (interfaceValue != null)
            {
                valueInfo += (interfaceValue.IsConstant ? "Cnst" : "") +
                             (interfaceValue.HasDataMember ? "Dmem" : "");
                // Values that are not interface values keep the dashed placeholder as their
                // underlying type.
                underlyingType = interfaceValue.ValueType.ToString();
            }

            ICallValue callValue = value as ICallValue;
            if (callValue != null)
            {
                // Callable is read only when HasCallable is true, so a call value without a
                // callable adds no flags.
                valueInfo += (callValue.HasCallable ? "Called" : "") +
                             (callValue.HasCallable && callValue.Callable.NeedsDCorr ? "NeedsDCorr" : "");
            }

            return value.GetType().Name + " " + underlyingType + " (" + valueInfo + ")";
        }

        /// <summary>
        ///     Extracts the parameter type name.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>the parameter type name.</returns>
        private string ExtractParameterTypeName(IInstructionParameter parameter)
        {
            return parameter.GetType().Name;
        }

        /// <summary>
        ///     Extracts the specific parameter type name.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>the parameter type name.</returns>
        private string ExtractSpecificParameterTypeName(IInstructionParameter parameter)
        {
            string bSigString = "";
            IBSignatureParameter signature = parameter as IBSignatureParameter;
            if (signature != null)
            {
                // The leading space separates this suffix from the type name; the middle field is
                // left empty when there is no interface parameter, giving e.g. " X,,Y".
                bSigString = string.Format(" {0},{1},{2}", signature.BSignatureType,
                    signature.HasInterfaceParameter ? signature.InterfaceParameter.Name : "",
                    signature.Allocation);
            }

            return parameter.GetType().Name + bSigString;
        }

        /// <summary>
        ///     Converts the give value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Converted value as a string.</returns>
        private string ValueToDebugString(IValue value)
        {
            // Joins each qualifier part's identifier plus its array access with dots; parts "a"
            // and "b", where b's array access text is "[1]", give "a.b[1]".
            return string.Join(".", value.Qualifier.Select(x => x.Identifier + x.ArrayAccess).ToArray());
        }

        /// <summary>
        ///     Prints the table.
        /// </summary>
        /// <param name="stringBuilder">The string builder.</param>
        /// <param name="table">The table.</param>
        private void PrintTable(StringBuilder stringBuilder, string[][] table)
        {
            if (table.Length == 0)
            {
                return;
            }
            // Rows may differ in length; each column's width is the longest cell in that column,
            // never less than 10, and rows missing that column count as 0.
            int maxColumns = table.Max(x => x.Length);
            int[] colWidths = Enumerable.Range(0, maxColumns).Select(col => table.Max(x => Math.Max(10,
                col >= x.Length ? 0 : x[col].Length))).ToArray();
            // A row is "| " followed by each cell plus " | ", minus the trailing space; widths 10
            // and 12 give 2 + 22 + 6 - 1 = 29 border dashes.
            int totalLength = 2 + colWidths.Sum() + 3 * colWidths.Count() - 1;

            AddLineComment(stringBuilder, new string('-', totalLength));

            foreach (string[] row in table)
            {
                // Cells are right-aligned by left-padding with spaces; the width is a column
                // maximum, so the pad count is never negative.
                AddLineComment(stringBuilder,
                    row.Select((x, col) => new {Data = x, Number = col})
                        .Aggregate("| ",
                            (old, column) => old + new string(
                                                 ' ', colWidths[column.Number] - column.Data.Length) +
                                             column.Data + " | "));
            }
            AddLineComment(stringBuilder, new string('-', totalLength));
        }

        /// <summary>
        ///     Adds the line comment.
        /// </summary>
        /// <param name="code">The string builder.</param>
        /// <param name="comment">The comment.</param>
        private void AddLineComment(StringBuilder code, string comment)
        {
            // Starts the comment on its own line when earlier code left the builder mid-line, so
            // the "//" does not comment out that code.
            if (!EndsWithNewLine(code))
            {
                code.Append(Environment.NewLine);
            }
            code.Append(LineCommentStart);
            code.Append(comment);
            code.Append(Environment.NewLine);
        }

        /// <summary>
        ///     Checks whether the code ends with new line.
        /// </summary>
        /// <param name="code">The source code.</param>
        /// <returns>True if the code ends with a new line.</returns>
        private bool EndsWithNewLine(StringBuilder code)
        {
            // An empty builder counts as being at a line start, which avoids a leading blank line.
            if (code.Length == 0)
            {
                return true;
            }
            char last = code[code.Length - 1];
            // A trailing lone '\r' is also treated as a finished line, so no extra newline is
            // added after it.
            return last == '\n' || last == '\r';
        }
    }
}
