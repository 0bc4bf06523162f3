/*
 * Parses text-form network content for one language into a parse result. The LAD and FBD entry
 * points both go to the same Parse, which asks the feature helper for a new part info on every
 * call and hands its pin and name lookups to a TextNetworkReader as delegates. A successful read
 * converts each read network into the result; a failed read yields a single parser error message
 * and no networks.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import;

namespace Siemens.Welrator.Lang.FLD.Text.DOL.Parser
{
    /// <summary>
    /// The parser of the text form of one network language (LAD or FBD), made by
    /// <see cref="ParserFactory"/>. Both languages are written in the same rung form, read by
    /// <see cref="TextNetworkReader"/> with the pins of the compile unit's part info.
    /// </summary>
    internal class TextFldParser : ITextFldParser
    {
        public TextFldParser(ITextFldFeatureHelper textFldFeatureHelper, ProgrammingLanguage language)
        {
            TextFldFeatureHelper = textFldFeatureHelper;
            Language = language;
        }

        public ITextFldFeatureHelper TextFldFeatureHelper { get; }

        public ProgrammingLanguage Language { get; }

        public ITextFldParseResult ParseTextLadContent(string content) => Parse(content);

        public ITextFldParseResult ParseTextFbdContent(string content) => Parse(content);

        private ITextFldParseResult Parse(string content)
        {
            // A new part info is made on each call, so no lookup state carries over from one parse
            // to the next.
            var partInfo = TextFldFeatureHelper.CreateTextFldPartInfo();
            // The lambdas capture partInfo, and the reader calls them while it reads.
            var reader = new TextNetworkReader(
                (part, pin) => partInfo.GetLineInPin(part, pin),
                part => partInfo.GetLineOutPin(part),
                name => partInfo.IsInstructionCall(name),
                name => partInfo.IsInstructionIdent(name));
            var result = new TextFldParseResult();
            // The result is all or nothing: either every network or one error message.
            if (reader.Read(content))
            {
                result.TextFldNetworks.AddRange(reader.Networks.ConvertAll(n => (ITextFldNetwork)new TextFldNetwork(n)));
            }
            else
            {
                // The column is always reported as 1; only the message and line come from the
                // reader.
                result.Messages.Add(new TextFldErrorMessage
                {
                    ErrorType = ErrorType.Parser,
                    Severity = "Error",
                    Message = reader.Message,
                    LineNumber = reader.LineNumber,
                    Position = 1
                });
            }
            return result;
        }

        /// <summary>
        /// Parse fills the mutable lists, while callers see them only as read-only sequences
        /// through the interface.
        /// </summary>
        private class TextFldParseResult : ITextFldParseResult
        {
            public List<ITextFldMessage> Messages { get; } = new List<ITextFldMessage>();
            public List<ITextFldNetwork> TextFldNetworks { get; } = new List<ITextFldNetwork>();
            IEnumerable<ITextFldMessage> ITextFldParseResult.Messages => Messages;
            IEnumerable<ITextFldNetwork> ITextFldParseResult.TextFldNetworks => TextFldNetworks;
        }
    }
}
