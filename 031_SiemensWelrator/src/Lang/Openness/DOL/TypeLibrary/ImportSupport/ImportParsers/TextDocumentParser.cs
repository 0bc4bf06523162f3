/*
 * Derives a type name from a text source file. The content is split into tokens on whitespace and
 * punctuation, then scanned for a NAMESPACE keyword and for the first FUNCTION, FUNCTION_BLOCK or
 * TYPE keyword, and the token after each keyword is taken as its name. The result is the namespace
 * and the type name joined by a dot, or the type name alone.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers
{
    /// <summary>
    /// Provides type information by parsing an BRIVOBEX/S7DCL Document.
    /// </summary>
    internal class TextDocumentParser : IImportParser
    {
        #region Constants

        /// <summary>
        /// The dot is not a separator, so a dotted name such as Lib.Sub stays one token.
        /// </summary>
        private readonly char[] m_SpecialCharacters = { ' ', '}', '{', '\r', '\n', '\t', '"', ':',';', '=',')', '(', '#' };
        private const string s_NAMESPACE = "NAMESPACE";
        private const string s_FUNCTION = "FUNCTION";
        private const string s_FUNCTION_BLOCK = "FUNCTION_BLOCK";
        private const string s_TYPE = "TYPE";

        #endregion

        /// <summary>
        /// Parses the specified full document URL.
        /// </summary>
        /// <param name="fullFilePath">The full document URL.</param>
        /// <returns></returns>
        string IImportParser.Parse(string fullFilePath)
        {
            string docContent = File.ReadAllText(fullFilePath);

            // Split the text
            string[] result = docContent.Split(m_SpecialCharacters, StringSplitOptions.RemoveEmptyEntries);
            string namespaceText = string.Empty;
            string typeName = string.Empty;

            for (int i=0; i < result.Length; i++)
            {
                // Keywords match case-sensitively and only as whole tokens. For "NAMESPACE
                // Lib.Sub; FUNCTION_BLOCK Motor" the tokens are NAMESPACE, Lib.Sub, FUNCTION_BLOCK
                // and Motor, which gives "Lib.Sub.Motor".
                switch (result[i])
                {
                    case s_NAMESPACE:
                        namespaceText = GetContent(i+1, result);
                        break;

                    case s_FUNCTION:
                    case s_FUNCTION_BLOCK:
                    case s_TYPE:
                        typeName = GetContent(i+1, result);
                        break;

                    default:
                        break;
                }

                // The scan stops at the first type name found, so a NAMESPACE that appears after
                // it is never read.
                if (!string.IsNullOrEmpty(typeName))
                {
                    break;
                }
            }

            // If the schema has a Namespace, add it. Otherwise, return the type name.
            if (!string.IsNullOrEmpty(namespaceText))
            {
                return namespaceText + "." + typeName;
            }

            return typeName;
        }

        private static string GetContent(int index, IReadOnlyList<string> contents)
        {
            // A keyword that is the last token yields an empty name.
            if (index >= contents.Count)
            {
                return string.Empty;
            }
            return contents[index];
        }
    }
}
