using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser
{
    /// <summary>
    /// The parser of the text form of LAD networks, made by <see cref="ParserFactory"/>; it reads
    /// with <see cref="TextNetworkReader"/> and the pins the part info gives.
    /// </summary>
    internal class TextLadParser : ITextLadParser
    {
        public TextLadParser(ITextLadPartInfo textLadPartInfo)
        {
            TextLadPartInfo = textLadPartInfo;
        }

        public ITextLadPartInfo TextLadPartInfo { get; }

        /// <summary>
        /// The lambdas defer to TextLadPartInfo on each call, so the reader asks the part info
        /// whenever it meets a part or a parameter.
        /// </summary>
        public ITextLadParseResult ParseTextLadContent(string content)
        {
            var reader = new TextNetworkReader(
                (part, pin) => TextLadPartInfo.GetLineInPin(part, pin),
                part => TextLadPartInfo.GetLineOutPin(part),
                name => TextLadPartInfo.IsInstructionCall(name),
                name => TextLadPartInfo.IsInstructionIdent(name));
            var result = new TextLadParseResult();
            // Networks are copied only when the whole text reads; networks finished before a fault
            // are dropped with it.
            if (reader.Read(content))
            {
                result.TextLadNetworks.AddRange(reader.Networks);
            }
            else
            {
                // LineNumber counts from 1 and is the first line of the statement that failed; the
                // column is not tracked and is given as 1.
                result.Messages.Add(new TextLadErrorMessage
                {
                    ErrorType = ErrorType.TextError,
                    Severity = "Error",
                    Message = reader.Message,
                    LineNumber = reader.LineNumber,
                    Position = 1
                });
            }
            return result;
        }
    }

    /// <summary>
    /// Reads the text form of LAD and FBD networks as the rung writer (RungToTextLadConverter) and
    /// the block export write it: a "{ S7_Language := ...; ... }" header, NETWORK, an optional
    /// Label(x), RUNG ... END_RUNG blocks of call lines and "wire#wN" lines, END_NETWORK. Each
    /// call's line in is wired to the line before it, its line out to the line after; "wire#wN"
    /// joins the line to the wire of that number. The first fault in the text stops the reading.
    /// </summary>
    internal class TextNetworkReader
    {
        /// <summary>
        /// "wire#powerrail" names the group that begins with the power rail connection.
        /// </summary>
        private const string c_WirePrefix = "wire#";
        private const string c_Powerrail = "powerrail";

        /// <summary>
        /// m_GetLineInPin takes a parameter name; an empty name asks for the part's line-in pin.
        /// </summary>
        private readonly Func<TextLadPart, string, string> m_GetLineInPin;
        private readonly Func<TextLadPart, string> m_GetLineOutPin;
        private readonly Func<string, bool> m_IsInstructionCall;
        private readonly Func<string, bool> m_IsInstructionIdent;

        /// <summary>
        /// Takes the part info's answers: the pins, whether a name is a part of the library (a
        /// gate or an instruction) and whether it is an instruction.
        /// </summary>
        public TextNetworkReader(Func<TextLadPart, string, string> getLineInPin, Func<TextLadPart, string> getLineOutPin, Func<string, bool> isInstructionCall, Func<string, bool> isInstructionIdent)
        {
            m_IsInstructionIdent = isInstructionIdent;
            m_GetLineInPin = getLineInPin;
            m_GetLineOutPin = getLineOutPin;
            m_IsInstructionCall = isInstructionCall;
        }

        /// <summary>
        /// A network joins this list only on its END_NETWORK line.
        /// </summary>
        public List<TextLadNetwork> Networks { get; } = new List<TextLadNetwork>();

        /// <summary>The fault that stopped the reading, and its line.</summary>
        public string Message { get; private set; }

        public int LineNumber { get; private set; }

        /// <summary>
        /// Returns true when every line was read; on false, Message and LineNumber tell the first
        /// fault and Networks keeps the networks closed before it.
        /// </summary>
        public bool Read(string content)
        {
            // Null content reads as one empty line and gives true with no networks; a lone '\r' is
            // not a break, though Trim drops one at a line's end.
            var lines = (content ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            var headerPragmas = new Dictionary<string, string>();
            NetworkReader network = null;
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i].Trim();
                // ReadBalanced and ReadCallStatement move i past the lines they join, so the
                // statement's first line is kept for the fault report.
                int first = i;
                try
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    if (network == null)
                    {
                        if (line.StartsWith("{", StringComparison.Ordinal))
                        {
                            // The network header: pragmas up to the closing brace.
                            var text = ReadBalanced(lines, ref i, '{', '}');
                            // For "{ S7_Language := LAD; }" the text between the braces splits at
                            // ';' into S7_Language = "LAD", and the empty piece after the last ';'
                            // is dropped.
                            ReadAssignments(Inner(text, '{', '}'), ';', headerPragmas);
                        }
                        else if (IsKeyword(line, "NETWORK"))
                        {
                            network = new NetworkReader(this, headerPragmas);
                            headerPragmas = new Dictionary<string, string>();
                        }
                        else
                        {
                            // Outside a network only blank lines, headers and NETWORK may stand.
                            throw new FormatException("NETWORK expected");
                        }
                        continue;
                    }
                    // Inside a network the keyword and prefix tests run before the fallback, since
                    // every line that matches none of them is taken as the start of a call.
                    if (IsKeyword(line, "END_NETWORK"))
                    {
                        network.Close();
                        Networks.Add(network.Network);
                        network = null;
                    }
                    else if (line.StartsWith("Label(", StringComparison.OrdinalIgnoreCase) && line.EndsWith(")"))
                    {
                        // "Label(L1)" gives L1: the six characters of "Label(" and the closing ')'
                        // are cut.
                        network.Network.Labels.Add(new TextLadLabel { Name = line.Substring(6, line.Length - 7).Trim() });
                    }
                    else if (IsKeyword(line, "END_RUNG"))
                    {
                        // The eight characters of END_RUNG are cut; what remains, such as
                        // "wire#w2", is where the rung's last line out goes.
                        network.EndRung(line.Substring(8).Trim());
                    }
                    else if (IsKeyword(line, "RUNG"))
                    {
                        network.BeginRung(line.Substring(4).Trim());
                    }
                    else if (line.StartsWith(c_WirePrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        network.JoinWire(line);
                    }
                    else
                    {
                        // Any other line opens a call, which may run on over more lines; i ends on
                        // its last line.
                        network.AddCall(ReadCallStatement(lines, ref i));
                    }
                }
                catch (FormatException exception)
                {
                    // For example "NETWORK expected: 'foo'", quoting the trimmed first line of the
                    // statement.
                    Message = exception.Message + ": '" + line + "'";
                    LineNumber = first + 1;
                    return false;
                }
            }
            if (network != null)
            {
                Message = "END_NETWORK expected";
                // The text ended inside a network; the fault is put on the last line, whose number
                // equals the count of lines.
                LineNumber = lines.Length;
                return false;
            }
            return true;
        }

        private static bool IsKeyword(string line, string keyword)
        {
            // Matches without case and only when the keyword ends the line or is followed by white
            // space, so "RUNG wire#w1" matches RUNG while "RUNGS" and "END_RUNG" do not.
            return line.StartsWith(keyword, StringComparison.OrdinalIgnoreCase)
                   && (line.Length == keyword.Length || char.IsWhiteSpace(line[keyword.Length]));
        }

        /// <summary>
        /// Joins lines from lines[i] until every open bracket is closed; i ends on the last line read.
        /// </summary>
        private static string ReadBalanced(string[] lines, ref int i, char open, char close)
        {
            // Example: "{ S7_Language := LAD;" then "}" gives "{ S7_Language := LAD; }"; brackets
            // inside quotes don't count.
            var text = new StringBuilder(lines[i].Trim());
            while (Depth(text.ToString(), open, close) > 0)
            {
                if (++i >= lines.Length)
                {
                    throw new FormatException("'" + close + "' expected");
                }
                text.Append(' ').Append(lines[i].Trim());
            }
            return text.ToString();
        }

        /// <summary>
        /// A call: optional templates in braces, then the call with its parameters in parentheses,
        /// spread over as many lines as the writer put it on.
        /// </summary>
        private static string ReadCallStatement(string[] lines, ref int i)
        {
            // The statement is complete when braces and parentheses balance and an opening
            // parenthesis has been seen, so the lines "Fb(" and "a := 1)" become "Fb( a := 1)".
            var text = new StringBuilder(lines[i].Trim());
            while (!HasClosedParameters(text.ToString()))
            {
                if (++i >= lines.Length)
                {
                    throw new FormatException("')' expected");
                }
                text.Append(' ').Append(lines[i].Trim());
            }
            return text.ToString();
        }

        private static bool HasClosedParameters(string text)
        {
            return Depth(text, '{', '}') == 0 && Depth(text, '(', ')') == 0 && OutsideQuotes(text).Contains('(');
        }

        private static int Depth(string text, char open, char close)
        {
            // Counts opens minus closes outside quotes; more closes than opens gives a negative
            // number.
            int depth = 0;
            foreach (var c in OutsideQuotes(text))
            {
                depth += c == open ? 1 : c == close ? -1 : 0;
            }
            return depth;
        }

        /// <summary>The text with every quoted stretch blanked, so brackets in names don't count.</summary>
        private static string OutsideQuotes(string text)
        {
            // The text keeps its length and an opening quote keeps its place, while the quoted
            // characters and the closing quote turn to spaces, so an index found in the mask fits
            // the original text; Inner, SplitTopLevel, ReadOperand and AddCall rely on this. For
            // f("a)") the mask is f("   ), so only the last ')' counts.
            var chars = text.ToCharArray();
            char quote = '\0';
            for (int k = 0; k < chars.Length; k++)
            {
                var c = chars[k];
                if (quote != '\0')
                {
                    chars[k] = ' ';
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '"' || c == '\'')
                {
                    quote = c;
                }
            }
            return new string(chars);
        }

        private static string Inner(string text, char open, char close)
        {
            // Takes the text between the first open and the last close found outside quotes: "{ a
            // := 1; }" gives " a := 1; ".
            var masked = OutsideQuotes(text);
            int start = masked.IndexOf(open);
            int end = masked.LastIndexOf(close);
            return text.Substring(start + 1, end - start - 1);
        }

        /// <summary>Splits at separators outside quotes and brackets.</summary>
        private static List<string> SplitTopLevel(string text, char separator)
        {
            // One depth counts (, [ and { together, so a separator inside any of them stays; "IN
            // := f(1,2), Q" split at ',' gives "IN := f(1,2)" and "Q", and empty pieces are
            // dropped.
            var parts = new List<string>();
            var masked = OutsideQuotes(text);
            int depth = 0, start = 0;
            for (int k = 0; k < masked.Length; k++)
            {
                var c = masked[k];
                depth += c == '(' || c == '[' || c == '{' ? 1 : c == ')' || c == ']' || c == '}' ? -1 : 0;
                if (c == separator && depth == 0)
                {
                    parts.Add(text.Substring(start, k - start).Trim());
                    start = k + 1;
                }
            }
            parts.Add(text.Substring(start).Trim());
            parts.RemoveAll(p => p.Length == 0);
            return parts;
        }

        /// <summary>"Name := value" entries; a name alone gets a null value; quotes around a value go.</summary>
        private static void ReadAssignments(string text, char separator, IDictionary<string, string> target)
        {
            // A repeated name overwrites the earlier value; whether names differing in case
            // collide depends on the target's comparer.
            foreach (var entry in SplitTopLevel(text, separator))
            {
                int index = OutsideQuotes(entry).IndexOf(":=", StringComparison.Ordinal);
                var name = (index < 0 ? entry : entry.Substring(0, index)).Trim();
                target[name] = index < 0 ? null : Unquote(entry.Substring(index + 2).Trim());
            }
        }

        private static string Unquote(string value)
        {
            // Only double quotes go; single-quoted text, such as a character literal, stays as
            // written.
            return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"'
                ? value.Substring(1, value.Length - 2)
                : value;
        }

        /// <summary>
        /// Reads an operand; names stay as written (with "#" and quotes), as the references
        /// creators take them. "#" makes a local, a literal or typed literal ("16#FF", "T#5s") a
        /// constant, "Context#Value" a named value, "%FB12" a block by number; a path is split at
        /// its dots, with "[...]" as index, "^" as dereference and a trailing "%X3" as slice.
        /// </summary>
        internal static TextLadOperandReference ReadOperand(string text)
        {
            // A leading '#' makes the whole path Local, and every later component takes the same
            // scope.
            var scope = text.StartsWith("#", StringComparison.Ordinal) ? OperandsScope.Local : OperandsScope.Global;
            var reference = new TextLadOperandReference { Name = text, Scope = scope };
            // Local names and quoted global names skip the literal tests and go straight to the
            // path split.
            if (scope == OperandsScope.Global && !text.StartsWith("\"", StringComparison.Ordinal))
            {
                int hash = text.IndexOf('#');
                // "16#FF" begins with a digit and is a constant; "T#5s" has '#' at 1 and "5s"
                // begins with a digit, so it is a constant too; "Color#Red" has '#' at 5 and "Red"
                // is no literal, so it becomes a named value below.
                if (IsConstant(text) || (hash > 0 && IsConstant(text.Substring(hash + 1))))
                {
                    reference.Scope = OperandsScope.Numeric;
                    reference.IsConstant = true;
                    return reference;
                }
                if (hash > 0)
                {
                    reference.IsNamedValue = true;
                    return reference;
                }
                // Any other '%' operand stays whole with no path split, so "%M0.0" keeps its dot;
                // only "%FB" or "%FC" followed by digits sets the flag.
                if (text.StartsWith("%", StringComparison.Ordinal))
                {
                    reference.IsAddressIdentifier = System.Text.RegularExpressions.Regex.IsMatch(text, "^%F[BC][0-9]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    return reference;
                }
            }
            // SplitTopLevel ignores dots inside brackets and quotes, so "#a[#i.j].b" has the
            // components "#a[#i.j]" and "b".
            TextLadOperandReference current = null;
            foreach (var component in SplitTopLevel(text, '.'))
            {
                // A '%' component after the first, as in "#w.%X3", is the slice of the component
                // before it, not a component of its own.
                if (component.StartsWith("%", StringComparison.Ordinal) && current != null)
                {
                    current.Slice = component;
                    continue;
                }
                // The first component reuses reference, replacing the full text first put in its
                // Name; the later ones are new objects.
                var next = current == null ? reference : new TextLadOperandReference { Scope = scope };
                var name = component;
                if (name.EndsWith("^", StringComparison.Ordinal))
                {
                    // "p^" marks p for dereference; the caret is cut before the index is looked
                    // for.
                    next.DerefFlag = DeRefFlag.DeRef;
                    name = name.Substring(0, name.Length - 1);
                }
                int bracket = OutsideQuotes(name).IndexOf('[');
                next.Name = bracket < 0 ? name : name.Substring(0, bracket);
                // For "b[2]" the name is "b" and the index "2".
                next.ArrayIndex = bracket < 0 ? null : Inner(name.Substring(bracket), '[', ']');
                if (current != null)
                {
                    current.NextComponent = next;
                }
                current = next;
            }
            return reference;
        }

        private static bool IsConstant(string text)
        {
            if (text.Length == 0)
            {
                return false;
            }
            var first = text[0];
            // A literal starts with a digit, a sign or a single quote, or is TRUE or FALSE in any
            // case; an empty string is none.
            return char.IsDigit(first) || first == '-' || first == '+' || first == '\''
                   || string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase)
                   || string.Equals(text, "FALSE", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds one network: the parts and references as read, and the wires from the rungs.
        /// Wires are kept as groups of connections; a "wire#wN" merges the current group into N's.
        /// </summary>
        private class NetworkReader
        {
            private readonly TextNetworkReader m_Parser;
            /// <summary>
            /// Groups by the name after "wire#", without case; after a merge several names can
            /// share one group.
            /// </summary>
            private readonly Dictionary<string, List<IConnection>> m_NamedWires = new Dictionary<string, List<IConnection>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Every live group in creation order; Close turns them into wires.
            /// </summary>
            private readonly List<List<IConnection>> m_Wires = new List<List<IConnection>>();
            /// <summary>
            /// The group the next call's line in joins; null when nothing is open, such as after a
            /// part with no line out.
            /// </summary>
            private List<IConnection> m_Current;
            /// <summary>
            /// Set between RUNG and END_RUNG; call, wire and END_RUNG lines need it set, while RUNG
            /// and END_NETWORK need it clear.
            /// </summary>
            private bool m_InRung;

            public NetworkReader(TextNetworkReader parser, IDictionary<string, string> pragmas)
            {
                m_Parser = parser;
                Network = new TextLadNetwork();
                foreach (var pragma in pragmas)
                {
                    Network.Pragmas[pragma.Key] = pragma.Value;
                }
                string language;
                // Defaults to "LAD" when the header has no S7_Language; the key is matched
                // exactly, and a header entry with no value leaves Language null.
                Network.Language = pragmas.TryGetValue("S7_Language", out language) ? language : "LAD";
            }

            public TextLadNetwork Network { get; }

            public void BeginRung(string start)
            {
                if (m_InRung)
                {
                    throw new FormatException("END_RUNG expected");
                }
                m_InRung = true;
                m_Current = null;
                // An empty RUNG line leaves m_Current null, so the first call's line in stays
                // unconnected.
                if (start.Length == 0)
                {
                    return;
                }
                if (start.StartsWith(c_WirePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // "RUNG wire#w1" starts the rung on that group, so the first call's line in
                    // joins it.
                    m_Current = GetNamedWire(start);
                    return;
                }
                // The operand of the first call's line in, written on the RUNG line.
                m_Current = NewWire();
                // "RUNG #start" gives a new group holding the operand, which the first call's line
                // in then joins.
                m_Current.Add(new TextLadOperandConnection { Reference = AddReference(start) });
            }

            public void EndRung(string end)
            {
                CheckInRung();
                if (end.Length > 0)
                {
                    // "END_RUNG wire#w2" joins the last line out to w2, as a wire line would.
                    JoinWire(end);
                }
                m_InRung = false;
                m_Current = null;
            }

            public void JoinWire(string wire)
            {
                CheckInRung();
                var named = GetNamedWire(wire);
                // The open group moves into the named one and its names follow; the named group
                // then stays open for the next call's line in. Example: call A's line out is open,
                // "wire#w1" merges it into w1, and the next call's line in joins w1 as well.
                if (m_Current != null && m_Current != named)
                {
                    Merge(m_Current, named);
                }
                m_Current = named;
            }

            public void AddCall(string statement)
            {
                CheckInRung();
                var masked = OutsideQuotes(statement);
                var templates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                int position = 0;
                // The loop runs only while the next non-blank character is '{': when none is left
                // IndexOf gives -1, which SkipSpaces never returns. Each pass reads one leading
                // template block, such as "{ Card := 3 }".
                while (masked.IndexOf('{', position) == SkipSpaces(masked, position))
                {
                    int end = masked.IndexOf('}', position);
                    ReadAssignments(statement.Substring(position + 1, end - position - 1), ';', templates);
                    position = end + 1;
                }
                var rest = statement.Substring(position).Trim();
                bool negatedIn = templates.ContainsKey("NegatedLineIn");
                bool negatedOut = templates.ContainsKey("NegatedLineOut");
                // A leading "NOT " negates the line in; a trailing NOT after the closing
                // parenthesis negates the line out, and any other trailing text is a fault.
                if (IsKeyword(rest, "NOT"))
                {
                    negatedIn = true;
                    rest = rest.Substring(3).Trim();
                }
                var restMasked = OutsideQuotes(rest);
                int open = restMasked.IndexOf('(');
                int close = restMasked.LastIndexOf(')');
                var trailing = rest.Substring(close + 1).Trim();
                if (string.Equals(trailing, "NOT", StringComparison.OrdinalIgnoreCase))
                {
                    negatedOut = true;
                }
                else if (trailing.Length > 0)
                {
                    throw new FormatException("Unexpected text after the parameters");
                }
                // The name runs up to the first '(' outside quotes, the parameters from there to
                // the last ')'.
                var callName = rest.Substring(0, open).Trim();
                // Without the text LAD layout the templates follow the name: "Name{ ... }(...)".
                int brace = OutsideQuotes(callName).IndexOf('{');
                if (brace > 0)
                {
                    ReadAssignments(Inner(callName.Substring(brace), '{', '}'), ';', templates);
                    callName = callName.Substring(0, brace).Trim();
                }
                if (callName.Length == 0)
                {
                    throw new FormatException("Call name expected");
                }
                var part = CreatePart(callName);
                ReadTemplates(part.Attributes, templates);
                Network.Parts.Add(part);

                // An empty parameter name asks the part info for the line-in pin; it joins the
                // open group only when both exist.
                var lineIn = m_Parser.m_GetLineInPin(part, string.Empty);
                if (m_Current != null && !string.IsNullOrEmpty(lineIn))
                {
                    m_Current.Add(new TextLadPartConnection { Part = part, PinName = lineIn });
                }
                if (negatedIn)
                {
                    part.Attributes.NegatedConnectionPinNames.Add(lineIn);
                }
                // Parameters either get groups of their own or join named ones, so m_Current is
                // untouched until the line out below.
                ReadParameters(part, rest.Substring(open + 1, close - open - 1));
                var lineOut = m_Parser.m_GetLineOutPin(part);
                // m_Current is cleared first, so a part without a line out ends the chain: the
                // next call's line in has nothing to join unless a wire line opens a group.
                m_Current = null;
                if (!string.IsNullOrEmpty(lineOut))
                {
                    m_Current = NewWire();
                    m_Current.Add(new TextLadPartConnection { Part = part, PinName = lineOut });
                    if (negatedOut)
                    {
                        part.Attributes.NegatedConnectionPinNames.Add(lineOut);
                    }
                }
            }

            public void Close()
            {
                if (m_InRung)
                {
                    throw new FormatException("END_RUNG expected");
                }
                foreach (var connections in m_Wires)
                {
                    // A line out that goes nowhere is no wire.
                    if (connections.Count > 1 || connections.Any(c => c is IPowerRail))
                    {
                        var wire = new TextLadWire();
                        wire.Connections.AddRange(connections);
                        Network.Wires.Add(wire);
                    }
                }
            }

            private static int SkipSpaces(string text, int position)
            {
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                return position;
            }

            private void CheckInRung()
            {
                if (!m_InRung)
                {
                    throw new FormatException("RUNG expected");
                }
            }

            /// <summary>
            /// "instance.Instruction" or "Instruction" is an instruction, another part of the
            /// library a plain part (a gate); any other name is the call of a block, by its
            /// instance or its own name.
            /// </summary>
            private TextLadPart CreatePart(string callName)
            {
                // Three outcomes, by the part info's answers on the last dotted name: a library
                // name standing alone that is not an instruction identifier gives a gate; an
                // instruction name gives an instruction, with any names before it as the instance
                // path; anything else is a block call.
                var names = SplitTopLevel(callName, '.');
                var last = names[names.Count - 1];
                if (m_Parser.m_IsInstructionCall(last) && names.Count == 1 && !m_Parser.m_IsInstructionIdent(last))
                {
                    return new TextLadPart { Name = last };
                }
                if (m_Parser.m_IsInstructionCall(last))
                {
                    var instruction = new TextLadInstructionPart { Name = last };
                    if (names.Count > 1)
                    {
                        // "#inst.TON" gives InstanceNames { "inst" } and Local scope; each name
                        // loses its leading '#' and surrounding double quotes.
                        instruction.InstanceNames = names.Take(names.Count - 1).Select(n => Unquote(n.TrimStart('#'))).ToArray();
                        instruction.InstanceOperandScope = callName.StartsWith("#", StringComparison.Ordinal) ? OperandsScope.Local : OperandsScope.Global;
                    }
                    return instruction;
                }
                // The text names a call by its instance (or, for a function, the block) only; the
                // callee's name stays empty and the call parts creators take it from the instance.
                return new TextLadCallPart
                {
                    Name = string.Empty,
                    InstanceName = Unquote(callName.TrimStart('#')),
                    OperandScope = callName.StartsWith("#", StringComparison.Ordinal) ? OperandsScope.Local : OperandsScope.Global
                };
            }

            private static void ReadTemplates(TextLadAdditionalAttributes attributes, IDictionary<string, string> templates)
            {
                foreach (var template in templates)
                {
                    switch (template.Key)
                    {
                        // These two are already applied to the line pins by AddCall.
                        case "NegatedLineIn":
                        case "NegatedLineOut":
                            break;
                        case "S7_MLC":
                        case "S7_GenerateENO":
                            attributes.CurrentPartPragma[template.Key] = template.Value;
                            break;
                        case "DisableENO":
                            // True only for the value TRUE in any case; a bare DisableENO, which
                            // has a null value, gives false.
                            attributes.DisableEno = string.Equals(template.Value, "TRUE", StringComparison.OrdinalIgnoreCase);
                            break;
                        case "Card":
                            int cardinality;
                            // "Card := 3" gives a cardinality of 3; a value that is not an
                            // integer, or no value at all, is a fault.
                            if (!int.TryParse(template.Value, out cardinality))
                            {
                                throw new FormatException("Card takes a number");
                            }
                            attributes.Cardinalities.Add(new TextLadTemplateValue { Name = template.Key, Cardinality = cardinality });
                            break;
                        case "S7_Templates":
                            // "T := Int" or "[a := 1, b := 2]": the data types of the part's templates.
                            var types = new Dictionary<string, string>();
                            var value = template.Value ?? string.Empty;
                            // "[T := Int, U := Real]" loses its outer brackets and splits at ','
                            // into two types.
                            ReadAssignments(value.StartsWith("[") ? value.Trim('[', ']') : value, ',', types);
                            foreach (var type in types)
                            {
                                attributes.TemplateTypes.Add(new TextLadTemplateValue { Name = type.Key, Value = type.Value });
                            }
                            break;
                        default:
                            // Any other key, with or without a value, is kept as an operation.
                            attributes.Operations.Add(new TextLadTemplateValue { Name = template.Key, Value = template.Value });
                            break;
                    }
                }
            }

            /// <summary>
            /// "name := x" (input), "name =&gt; x" (output), a lone operand (the operand pin);
            /// "{ Negated }" or "NOT" negates; "wire#wN" joins the pin to that wire.
            /// </summary>
            private void ReadParameters(TextLadPart part, string parameters)
            {
                // "IN := #x" names pin IN, "Q => wire#w1" joins Q to w1, and a lone "#x" goes to
                // the pin named "operand".
                foreach (var parameter in SplitTopLevel(parameters, ','))
                {
                    var text = parameter;
                    bool negated = false;
                    if (text.StartsWith("{", StringComparison.Ordinal))
                    {
                        negated = Inner(text, '{', '}').Trim().Equals("Negated", StringComparison.OrdinalIgnoreCase);
                        text = text.Substring(OutsideQuotes(text).IndexOf('}') + 1).Trim();
                    }
                    var masked = OutsideQuotes(text);
                    // ":=" is looked for before "=>", so an input assignment wins when both
                    // appear.
                    int index = masked.IndexOf(":=", StringComparison.Ordinal);
                    if (index < 0)
                    {
                        index = masked.IndexOf("=>", StringComparison.Ordinal);
                    }
                    var name = index < 0 ? "operand" : Unquote(text.Substring(0, index).Trim());
                    var operand = index < 0 ? text : text.Substring(index + 2).Trim();
                    if (IsKeyword(operand, "NOT"))
                    {
                        negated = true;
                        operand = operand.Substring(3).Trim();
                    }
                    var pin = m_Parser.m_GetLineInPin(part, name);
                    // The part info maps the parameter name to a pin; when it gives none, or gives
                    // the line-in pin, the name as written is used instead.
                    if (string.IsNullOrEmpty(pin) || pin == m_Parser.m_GetLineInPin(part, string.Empty))
                    {
                        pin = name;
                    }
                    if (negated)
                    {
                        part.Attributes.NegatedConnectionPinNames.Add(pin);
                    }
                    // "IN :=" with nothing after it only records a negation, if any, and makes no
                    // connection.
                    if (operand.Length == 0)
                    {
                        continue;
                    }
                    var connection = new TextLadPartConnection { Part = part, PinName = pin };
                    if (operand.StartsWith(c_WirePrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        GetNamedWire(operand).Add(connection);
                        continue;
                    }
                    // Each plain operand gets its own two-connection group: the pin and a new
                    // reference.
                    var wire = NewWire();
                    wire.Add(connection);
                    wire.Add(new TextLadOperandConnection { Reference = AddReference(operand) });
                }
            }

            private TextLadOperandReference AddReference(string operand)
            {
                // Every operand adds a new reference, even when the same text was read before.
                var reference = ReadOperand(operand);
                Network.References.Add(reference);
                return reference;
            }

            private List<IConnection> NewWire()
            {
                var wire = new List<IConnection>();
                m_Wires.Add(wire);
                return wire;
            }

            private List<IConnection> GetNamedWire(string text)
            {
                // text still carries the "wire#" prefix; the name after it is looked up without
                // case, and an unknown name gets a new group.
                var name = text.Substring(c_WirePrefix.Length).Trim();
                if (name.Length == 0)
                {
                    throw new FormatException("Wire name expected");
                }
                List<IConnection> wire;
                if (!m_NamedWires.TryGetValue(name, out wire))
                {
                    wire = NewWire();
                    // Only the first mention of powerrail creates the power rail connection; later
                    // mentions find the same group.
                    if (string.Equals(name, c_Powerrail, StringComparison.OrdinalIgnoreCase))
                    {
                        wire.Add(new TextLadPowerRail());
                    }
                    m_NamedWires[name] = wire;
                }
                return wire;
            }

            /// <summary>Moves the connections of one group into the other; names of the first point at the second.</summary>
            private void Merge(List<IConnection> from, List<IConnection> into)
            {
                // from is emptied and dropped from m_Wires, and every name that pointed at it now
                // points at into, so later wire lines find the merged group; merging w1 into w2
                // leaves both names on one list.
                into.AddRange(from);
                from.Clear();
                m_Wires.Remove(from);
                foreach (var key in m_NamedWires.Where(w => w.Value == from).Select(w => w.Key).ToList())
                {
                    m_NamedWires[key] = into;
                }
            }
        }
    }
}
