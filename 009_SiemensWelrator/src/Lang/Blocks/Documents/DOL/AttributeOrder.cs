namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Automation.Basics.Collections.Generic;
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Class is responsible to prepare the attributes in the ascending order.
    /// </summary>
    internal static class AttributeOrder
    {
        /// <summary>
        /// Prepares the attribute in ascending order.
        /// </summary>
        /// <param name="attributeDictionary">Attributes to sort.</param>
        /// <param name="indentationLevel">Indentation level.</param>
        /// <returns>Attributes in ascending order.</returns>
        internal static string PrepareAttributesInAscendingOrder(
            PEDictionary<string, string> attributeDictionary,
            int indentationLevel)
        {
            // An empty dictionary yields an empty string, not an empty brace pair, so a member
            // with no attributes adds nothing to the document.
            if (attributeDictionary.Count == 0)
            {
                return string.Empty;
            }

            var content = new StringBuilder();

            Indent(content, indentationLevel);

            // A single attribute stays on one line with no semicolon, e.g. { S7_MLC := "x" }
            // followed by a line break.
            if (attributeDictionary.Count == 1)
            {
                content.Append($"{{");
                var keyValuePair = attributeDictionary.First();
                content.Append($" {keyValuePair.Key} := \"{keyValuePair.Value}\" ");
            }
            else
            {
                // The first attribute gets no leading semicolon; every later one closes the
                // previous line with ";" before its own, so no separator trails the last entry.
                bool isSemicolonRequired = false;
                content.AppendLine($"{{");
                // Keys are sorted so the output does not depend on insertion order, which keeps
                // exported text stable between runs.
                foreach (var keyValuePair in attributeDictionary.OrderBy(x => x.Key))
                {
                    PrepareAttributes(
                        keyValuePair.Key,
                        keyValuePair.Value,
                        content,
                        indentationLevel,
                        isSemicolonRequired);

                    isSemicolonRequired = true;
                }

                // The last attribute has no line break of its own, so one is added before the
                // closing brace.
                content.AppendLine(); // Add new line for better visibility.

                Indent(content, indentationLevel);
            }

            content.AppendLine($"}}");
            return content.ToString();
        }

        /// <summary>
        /// Adds indentation for the passed content.
        /// </summary>
        /// <param name="content">String builder as input.</param>
        /// <param name="indentationLevel">Level of indentation required.</param>
        internal static void Indent(StringBuilder content, int indentationLevel = 1)
        {
            // Each level is four spaces, e.g. level 2 gives 8 spaces.
            content.Append(' ', indentationLevel * 4);
        }

        /// <summary>
        /// Private method which adds the attributes to the StringBuilder object in ascending order.
        /// </summary>
        /// <param name="attributeKey">Attribute key.</param>
        /// <param name="attributeValue">Attribute value.</param>
        /// <param name="content">Content to be appended.</param>
        /// <param name="indentationLevel">Indentation level.</param>
        /// <param name="isSemicolonRequired">Boolean whether a semicolon is required before the attribute.</param>
        private static void PrepareAttributes(
            string attributeKey,
            string attributeValue,
            StringBuilder content,
            int indentationLevel,
            bool isSemicolonRequired)
        {
            var value = new StringBuilder();
            value.Append("\"");
            value.Append(attributeValue);
            value.Append("\"");

            // The semicolon is written before the indentation, so it ends the previous attribute's
            // line.
            if (isSemicolonRequired)
            {
                content.AppendLine(";");
            }

            Indent(content, indentationLevel);
            // Attributes sit one level deeper than their braces, e.g. level 1 puts braces at 4
            // spaces and keys at 8.
            Indent(content, 1);
            // The value goes inside double quotes as it is, so any quote within it ends up
            // unescaped in the output.
            content.Append($"{attributeKey} := {value}");
        }

        /// <summary>
        /// DataBlockPrepares the attributes in ascending order.
        /// </summary>
        /// <param name="attributeDictionary">Attributes to sort.</param>
        /// <param name="indentationLevel">Indentation level.</param>
        /// <returns>Attributes in ascending order.</returns>
        internal static string DataBlockPrepareAttributesInAscendingOrder(
            PEDictionary<string, string> attributeDictionary,
            int indentationLevel)
        {
            // Same layout as the general variant; data blocks are routed here so their format can
            // differ on its own.
            if (attributeDictionary.Count == 0)
            {
                return string.Empty;
            }

            var content = new StringBuilder();

            Indent(content, indentationLevel);

            if (attributeDictionary.Count == 1)
            {
                content.Append($"{{");
                var keyValuePair = attributeDictionary.First();
                content.Append($" {keyValuePair.Key} := \"{keyValuePair.Value}\" ");
            }
            else
            {
                bool isSemicolonRequired = false;
                content.AppendLine($"{{");
                foreach (var keyValuePair in attributeDictionary.OrderBy(x => x.Key))
                {
                    DataBlockPrepareAttributes(
                        keyValuePair.Key,
                        keyValuePair.Value,
                        content,
                        indentationLevel,
                        isSemicolonRequired);

                    isSemicolonRequired = true;
                }

                content.AppendLine(); // Add new line for better visibility.

                Indent(content, indentationLevel);
            }

            content.AppendLine($"}}");
            return content.ToString();
        }

        /// <summary>
        /// Private method which adds the attributes to the StringBuilder object in ascending order.
        /// </summary>
        /// <param name="attributeKey">Attribute key.</param>
        /// <param name="attributeValue">Attribute value.</param>
        /// <param name="content">Content to be appended.</param>
        /// <param name="indentationLevel">Indentation level.</param>
        /// <param name="isSemicolonRequired">Boolean whether a semicolon is required before the attribute.</param>
        private static void DataBlockPrepareAttributes(
            string attributeKey,
            string attributeValue,
            StringBuilder content,
            int indentationLevel,
            bool isSemicolonRequired)
        {
            var value = new StringBuilder();
            value.Append("\"");
            value.Append(attributeValue);
            value.Append("\"");

            if (isSemicolonRequired)
            {
                content.AppendLine(";");
            }

            Indent(content, indentationLevel);
            Indent(content, 1);
            content.Append($"{attributeKey} := {value}");
        }
    }
}
