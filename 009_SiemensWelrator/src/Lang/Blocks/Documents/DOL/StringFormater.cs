using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Text helpers for s7dcl output: rendering an attribute dictionary as a brace-wrapped block,
    /// and indenting multi-line text.
    /// </summary>
    internal static class StringFormater
    {
        internal static string FormateAttributes(IDictionary<string, string> attributeDictionary)
        {
            StringBuilder attributeBuilder = new StringBuilder();

            // A single attribute is written on one line, e.g. { S7_Safety := "True" }.
            if (attributeDictionary.Count == 1)
            {
                var attribute = attributeDictionary.First();
                string attributeInSingleCurlyBracket = attribute.Key + " := \"" + attribute.Value + "\"";
                attributeBuilder.AppendLine("{ " + attributeInSingleCurlyBracket + " }");
            }
            else
            {
                // sort the attributes lexicographically
                var sortedAttributeDictionary = attributeDictionary.OrderBy(x => x.Key);

                // Attribute wrapped in curly braces
                attributeBuilder.AppendLine("{");
                // Several attributes are sorted by key, one per line, indented four spaces, with a
                // semicolon after every entry but the last. Example: "{", "    A := "1";", "    B
                // := "2"", "}". An empty dictionary also takes this branch, giving "{", a line of
                // four spaces, and "}". Values are inserted between quotes as they are.
                string attributes = string.Join(";" + Environment.NewLine + "    ",
                    sortedAttributeDictionary.Select(attribute => attribute.Key + " := \"" + attribute.Value + "\""));
                attributeBuilder.AppendLine("    " + attributes);
                attributeBuilder.AppendLine("}");
            }

            return attributeBuilder.ToString();
        }

        internal static string AddIndentation(string input, string indentation)
        {
            // Splits only on Environment.NewLine. A trailing newline yields a final empty element,
            // which is kept, so the output ends the same way.
            string[] lines = input.Split(new[] {Environment.NewLine}, StringSplitOptions.None);
            
            for (int i = 0; i < lines.Length; i++)
            {
                // Empty lines are left without indentation, so blank lines gain no trailing
                // spaces. Example with four-space indentation: "a", "", "b" becomes "    a", "", "
                // b".
                if (!string.IsNullOrEmpty(lines[i]))
                {
                    lines[i] = indentation + lines[i];
                }
            }

            return String.Join(Environment.NewLine, lines);
        }
    }
}
