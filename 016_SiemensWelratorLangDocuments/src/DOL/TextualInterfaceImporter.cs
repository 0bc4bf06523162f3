/*
 * Renders a block's interface as structured-text declaration source: a header line naming the
 * block type and quoted name (with a return type for FC blocks), then one VAR-style block for each
 * run of variables that share a section and parameter area. PrepareTextualInterfaceText drives the
 * output and maps block types and section names through two lookup tables. AppendSplVariableLine
 * writes each variable's name, attributes, type and initial value. It calls BuildStructElements
 * for structure or array members, which in turn calls AppendSplVariableLine one indentation level
 * deeper, so nested structures of any depth are written recursively.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal static class TextualInterfaceImporter
    {
        public static string PrepareTextualInterfaceText(IBlockInformation block, IParserUtilities parserUtilities)
        {
            var stringBuilder = new StringBuilder();

            // The name is qualified with the namespace when one is set, so namespace "Lib" and
            // name "Motor" give FUNCTION_BLOCK "Lib.Motor". An unmapped block type makes
            // PrepareBlockType return null, which concatenates as empty text.
            stringBuilder.Append(PrepareBlockType(block.BlockType.ToString()) + " \"" + (string.IsNullOrEmpty(block.Namespace) ? block.Name : block.Namespace + "." + block.Name) + "\"");
            // Only FC headers get a return type. Other block types end the header line at the next
            // line.
            if (block.BlockType.ToString() == "FC")
            {
                var retSection = block.Sections.FirstOrDefault(sec => sec.Name == "RETURN");
                // The return type is the type of the first RETURN variable, or "Void" when there
                // is no RETURN section or it has no variables.
                string block_ret_type = retSection?.Variables.FirstOrDefault()?.Type ?? "Void";
                stringBuilder.AppendLine(" : " + block_ret_type);
            }
            stringBuilder.AppendLine(); 

            string lastSectionName = null;
            ParameterArea? lastParameterArea = null;

            foreach (var section in block.Sections)
            {
                // The RETURN section is carried by the header's return type, not by a VAR block.
                if (section.Variables.Any() && section.Name != "RETURN")
                {
                    foreach (var variable in section.Variables)
                    {
                        ParameterArea itemParameterArea = variable.ParameterArea;
                        // A new VAR header is opened whenever the section or the parameter area
                        // changes, so one section can produce several blocks. For example, static
                        // variables that are Persistent, Persistent, then normal give a VAR RETAIN
                        // block followed by a plain VAR block.
                        if (lastParameterArea == null || lastParameterArea.Value != itemParameterArea || lastSectionName != section.Name)
                        {
                            // Every block except the first closes the previous one with END_VAR
                            // and a blank line before its own header.
                            if(lastParameterArea != null)
                            {
                                stringBuilder.AppendLine("END_VAR");
                                stringBuilder.AppendLine();
                            }

                            stringBuilder.Append(PrepareVarSections(section.Name));
                            if (itemParameterArea == ParameterArea.Persistent)
                            {
                                stringBuilder.Append(" RETAIN");
                            }
                            else if (itemParameterArea == ParameterArea.DBSpecific)
                            {
                                stringBuilder.Append(" DB_SPECIFIC");
                            }
                            stringBuilder.AppendLine();

                            lastParameterArea = itemParameterArea;
                            lastSectionName = section.Name;
                        }

                        var variableLine = new StringBuilder();
                        variableLine.Append("  ");

                        // Only variables that are also ISplVariableInformation produce a line.
                        // Others are passed over, although the header for their area may already
                        // have been written.
                        if (variable is ISplVariableInformation splVariable)
                        {
                            AppendSplVariableLine(variableLine, variable, splVariable, 1, parserUtilities);

                            var memberComment = variable.MemberComment;
                            // A comment that is only a line break is treated as empty. Other
                            // comments are trimmed and appended after the declaration.
                            if (!string.IsNullOrWhiteSpace(memberComment) && memberComment != "\r\n")
                            {
                                variableLine.Append("   " + memberComment.Trim());
                            }

                            stringBuilder.AppendLine(variableLine.ToString());
                        }
                    }
                }
            }


            // No closing END_VAR is written when nothing was emitted; the RETURN section is never
            // written as a VAR block.
            if (lastSectionName != null && lastSectionName != "RETURN") 
            {
                stringBuilder.AppendLine("END_VAR");
            }

            return stringBuilder.ToString();
        }

        private static void AppendSplVariableLine(StringBuilder variableLine, IVariableInformation variable, ISplVariableInformation splVariable, int indentLevel, IParserUtilities parserUtilities)
        {
            var attributes = new Dictionary<string, string>();
            // Names equal to a block-type keyword, ignoring case, are quoted like names with
            // spaces, keywords or special characters.
            var predefinedSymbolicTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OB", "FB", "FC", "DB" };
            string initValue = variable.InitValue;
            string setPoint = splVariable.SetPoint;

            if (!splVariable.IsHmiAccessible)
            {
                attributes.Add("EXTERNALACCESSIBLE", "False");
            }

            if (!variable.IsHmiVisible)
            {
                attributes.Add("EXTERNALVISIBLE", "False");
            }

            if (variable.IsHmiReadOnly)
            {
                attributes.Add("EXTERNALWRITABLE", "False");
            }

            // The set-point text is lowercased with the invariant culture, so "True" and "TRUE"
            // both add the attribute. A null set point adds nothing.
            if (setPoint?.ToLower(CultureInfo.InvariantCulture) == "true")
            {
                attributes.Add("S7_SETPOINT", "True");
            }

            var variableName = variable.Name;
            if (variableName.Contains(' ') || parserUtilities.IsKeywordInInterface(variableName) || variableName.HasSpecialCharacter() || predefinedSymbolicTypes.Contains(variableName))
            {
                variableName = TypeDataUtilities.QuoteBlockName(variableName);
            }

            // Generate the correct indentation based on the struct depth
            string indent = new string(' ', indentLevel * 2);

            if (attributes.Count > 0)
            {
                variableLine.Append(variableName + " {");

                foreach (var attribute in attributes)
                {
                    variableLine.Append(attribute.Key + " := '" + attribute.Value + "'; ");
                }

                // Each attribute ends with "; ", and the last two characters are cut before the
                // closing brace. For example, x {EXTERNALVISIBLE := 'False'; becomes x
                // {EXTERNALVISIBLE := 'False'} : Int.
                variableLine.Length -= 2;

                // The text written is the same in both branches. STRUCT variables list their
                // members whenever they have any, and other types list them only when the variable
                // is an array.
                if(variable.Type == "STRUCT")
                {
                    variableLine.Append("} : " + variable.Type);

                    if (splVariable.StructureElements.Count > 0)
                    {
                        BuildStructElements(variableLine, splVariable, indentLevel, parserUtilities, indent);
                    }
                }
                else
                {
                    variableLine.Append("} : " + variable.Type);

                    if (variable.IsArray && splVariable.StructureElements.Count > 0)
                    {
                        BuildStructElements(variableLine, splVariable, indentLevel, parserUtilities, indent);
                    }
                }

                // The initial value or the terminating semicolon follows the type. For a structure
                // it therefore comes after END_STRUCT.
                if (!StringExtensions.IsNullOrEmpty(initValue))
                {
                    variableLine.Append(" := " + initValue + ";");
                }
                else
                {
                    variableLine.Append(";");
                }

                return;
            }

            // The branch without attributes repeats the attribute branch's type and value layout,
            // without the braces.
            variableLine.Append(variableName ?? "");

            if (variable.Type == "STRUCT")
            {
                variableLine.Append(" : " + variable.Type);

                if (splVariable.StructureElements.Count > 0)
                {
                    BuildStructElements(variableLine, splVariable, indentLevel, parserUtilities, indent);
                }
            }
            else
            {
                variableLine.Append(" : " + variable.Type);

                if (variable.IsArray && splVariable.StructureElements.Count > 0)
                {
                    BuildStructElements(variableLine, splVariable, indentLevel, parserUtilities, indent);
                }
            }

            if (!StringExtensions.IsNullOrEmpty(initValue))
            {
                variableLine.Append(" := " + initValue + ";");
            }
            else
            {
                variableLine.Append(";");
            }
        }

        private static void BuildStructElements(StringBuilder variableLine, ISplVariableInformation splVariable, int indentLevel, IParserUtilities parserUtilities, string indent)
        {
            // The member list starts on a new line after the type text. Each member is then
            // written on its own line, and END_STRUCT is placed at the parent's indent.
            variableLine.Append("\n");

            foreach (ISplVariableInformation structElement in splVariable.StructureElements)
            {
                var nestedVariableLine = new StringBuilder(indent + "  ");

                if (structElement is ISplVariableInformation nestedSplVariable)
                {
                    // Each member is rendered recursively one level deeper, so members that are
                    // structures nest their own END_STRUCT further in.
                    AppendSplVariableLine(nestedVariableLine, structElement, nestedSplVariable, indentLevel + 1, parserUtilities);

                    var memberComment = ((IVariableInformation)structElement).MemberComment;
                    if (!string.IsNullOrWhiteSpace(memberComment) && memberComment != "\r\n")
                    {
                        nestedVariableLine.Append("   " + memberComment.Trim());
                    }
                }

                variableLine.AppendLine(nestedVariableLine.ToString());
            }

            variableLine.Append(indent + "END_STRUCT");
        }

        private static string PrepareBlockType(string name)
        {
            var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "fb", "FUNCTION_BLOCK" },
                { "fc", "FUNCTION" },
                { "ob", "ORGANIZATION_BLOCK" },
            };

            // TryGetValue leaves text null for names not in the table, such as "DB". The
            // comparison ignores case, so "FB" and "fb" both match.
            dictionary.TryGetValue(name, out var text);
            return text;
        }

        private static string PrepareVarSections(string name)
        {
            var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "input", "VAR_INPUT" },
                { "output", "VAR_OUTPUT" },
                { "inout", "VAR_IN_OUT" },
                { "static", "VAR" },
                { "temp", "VAR_TEMP" },
                { "constant", "VAR CONSTANT" },
            };

            // An unmapped section name returns null, and appending null writes nothing, so its
            // header line then holds only any RETAIN or DB_SPECIFIC suffix.
            dictionary.TryGetValue(name, out var text);
            return text;
        }
    }
}
