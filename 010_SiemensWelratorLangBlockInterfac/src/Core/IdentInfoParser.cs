using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Core {
    /// <summary>
    /// Splits operand text on dots and quotes into path parts; any malformed input yields an info
    /// that holds the raw input with Default scope.
    /// </summary>
    internal class IdentInfoParser {
        private const char s_Quote = '"';

        public IdentInfo Parse(string input) {
            string trimmedInput = input.Trim();
            if (trimmedInput.StartsWith("#")) {
                // The untrimmed input is passed on so an invalid result keeps the caller's
                // original text.
                return ParseLocalIdent(input, trimmedInput.Substring(1));
            }
            return ParseComplexIdent(input, trimmedInput);
        }

        /// <summary>
        /// Build IdentInfo Object for local (block interface) idents
        /// </summary>
        private IdentInfo ParseLocalIdent(string input, string identName) {
            // Quotes are removed only when the quoted name contains special characters; a plain
            // quoted name such as "#\"a\"" keeps its quotes.
            if (identName.IsDoubleQuoted() && identName.HasSpecialCharacter()) {
                identName = identName.RemoveDoubleQuotes();
                identName = identName.Trim();
            }
            if(string.IsNullOrEmpty(identName))
                return CreateInvalidIdentInfo(input);

            return new IdentInfo(identName, new[] { identName }, OperandScope.Local);
        }

        /// <summary>
        /// Build IdentInfo Object for complex (block interface) idents.
        /// Complex idents -> Named Values, global style (optional '_.' prefix added) file idents + symbolic string.
        /// </summary>
        private IdentInfo ParseComplexIdent(string input, string identName) {
            var scopeFlags = OperandScope.Default;
            //remove optional global scope prefix
            if (identName.StartsWith("_.")) {
                identName = identName.Substring("_.".Length);
                identName = identName.Trim();
                scopeFlags = OperandScope.Global;
            }

            if (string.IsNullOrEmpty(identName))
                return CreateInvalidIdentInfo(input);

            // A leading quote marks a global symbol even without the "_." prefix.
            if (identName[0] == s_Quote)
                scopeFlags = OperandScope.Global;

            // Named values are checked before dotted paths because input such as "a.b#c" contains
            // both delimiters.
            if (IsNamedValue(identName)) {
                var (namedValueParts, name) = ParseNamedValue(identName);
                var namedValuePathArray = namedValueParts.ToArray();
                identName = name;
                return new IdentInfo(identName, namedValuePathArray, scopeFlags, true);
            }

            var parsedParts = ParsePrivate(identName);
            // An empty part comes from input such as "a..b"; it makes the whole input invalid.
            if (parsedParts == null || parsedParts.Any(string.IsNullOrEmpty))
                return CreateInvalidIdentInfo(input);
            var dotChar = string.Format("{0}", '.');
            var parsedPartArray = parsedParts.ToArray();
            // For example, the text "\"U1200\".U3100" gives the parts U1200 and U3100 and the name
            // U1200.U3100.
            identName = EnumerableExtensions.Join(parsedPartArray, dotChar);
            return new IdentInfo(identName, parsedPartArray, scopeFlags);
        }

        /// <summary>
        /// Check, if the input represents a NVT based tuple + nvtName
        /// </summary>
        private bool IsNamedValue(string input) {
            var namedValueParts = input.Split('#');
            //no or more than one named value delimiter -> is no named value.
            if (namedValueParts.Length != 2) {
                return false;
            }
            //get the nvt left part and the NVT name on the right side
            var nvtName = namedValueParts.Last();
            var nvtPath = namedValueParts.First();
            if (string.IsNullOrEmpty(nvtName) || string.IsNullOrEmpty(nvtPath))
                return false;

            //now check if nvt path is valid
            var pathParts = nvtPath.Split('.');
            // Each path part must be non-empty and, once quotes are removed, free of special
            // characters; the named-value name itself must also have none.
            var temp = pathParts.Any(subPart => string.IsNullOrEmpty(subPart) ||
                                            subPart.RemoveDoubleQuotes().HasSpecialCharacter());
            if (temp)
                return false;

            return !nvtName.HasSpecialCharacter();
        }

        /// <summary>
        /// Input is NVT based. Separate tuple + NVT name
        /// </summary>
        private (List<string> namedValueParts, string name) ParseNamedValue(string input) {
            var namedValueParts = input.Split('#');
            // The path goes through ParseInput, which splits at every dot, so a dot inside a
            // quoted part also splits that part.
            var nvtParts = ParseInput(namedValueParts[0]);
            var parts = nvtParts.Select(nvtPart => nvtPart.RemoveDoubleQuotes()).ToList();
            return (parts, namedValueParts[1]);
        }

        /// <summary>
        /// Recursively method
        /// </summary>
        private List<string> ParsePrivate(string input) {
            if (string.IsNullOrEmpty(input))
                return null;
            switch (input[0]) {
                //handle quotes
                case s_Quote:
                return ParseQuotedInput(input);

                // A leading dot means an empty first part, so the input is invalid.
                case '.':
                return null;
            }

            return ParseInput(input);
        }

        /// <summary>
        /// Parses not quoted symbolic strings
        /// </summary>
        private List<string> ParseInput(string input) {
            var dotIndex = input.IndexOf('.');
            //did not find another dot -> last part
            if (dotIndex == -1) {
                return new List<string>(1) {input};
            }
            //last char is a dot -> error
            if (dotIndex + 1 == input.Length) {
                return null;
            }

            var suffix = input.Substring(dotIndex + 1);
            var parts = ParsePrivate(suffix);
            if (parts == null) {
                return null;
            }

            var prefix = input.Substring(0, dotIndex);
            parts.Insert(0, prefix);
            return parts;
        }

        /// <summary>
        /// Parses symbolic first idents, where the first part is enclosed by double quotes. For example "U1200".U3100
        /// </summary>
        private List<string> ParseQuotedInput(string input) {
            // The search starts at index 1 to skip the opening quote; no closing quote means
            // invalid input.
            var nextQuote = input.IndexOf(s_Quote, 1);
            if (nextQuote == -1) {
                return null;
            }
            //ident terminated by quote -> return as is
            if (nextQuote + 1 == input.Length) {
                input = input.RemoveDoubleQuotes();
                input = input.Trim();
                return new List<string>(1) {input};
            }

            // A closing quote must be followed by a dot or end the input; "\"a\"b" is rejected.
            if (input[nextQuote + 1] != '.') {
                return null;
            }

            var suffix = input.Substring(nextQuote + 2);
            var parts = ParsePrivate(suffix);
            if (parts == null) {
                return null;
            }
            // Takes the text between the quotes without trimming, unlike the case where the quoted
            // part ends the input.
            var prefix = input.Substring(1, nextQuote - 1);
            parts.Insert(0, prefix);
            return parts;
        }

        private IdentInfo CreateInvalidIdentInfo(string input) {
            return new IdentInfo(input, new[] {input}, OperandScope.Default);
        }
    }
}
