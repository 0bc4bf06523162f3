/*
 * Defines a Regex subclass that splits PLC program text into tokens. Its one pattern is a long
 * alternation of named groups such as CommentBlock, LineComment, LabelTarget, AbsoluteOperand,
 * Whitespace, SKZ, Constant, Operation and Identifier, so each match is one token and the group
 * that succeeded gives its kind. The constructor sets the protected Regex fields directly: the
 * pattern, the options, the timeout, a runner factory and the tables that map capture group names
 * to numbers. GermanTokenFactory51 creates the GermanTokenRunner51 instances that the base Regex
 * uses to run matches. The second constructor chains to the first and then replaces only the
 * timeout.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Text.RegularExpressions;
    using System.Collections;
    internal partial class GermanTokenRunner51 : System.Text.RegularExpressions.RegexRunner
    {
        /// <summary>
        /// Returning true without scanning means no prefix search skips any start position, so the
        /// full matcher tries every position the base runner offers.
        /// </summary>
        protected override bool FindFirstChar()
        {
            return true;
        }

        /// <summary>
        /// Sets runtrackcount, which the base RegexRunner reads when it sizes its backtracking
        /// storage.
        /// </summary>
        protected override void InitTrackCount()
        {
            runtrackcount = 1363;
        }
    }

    internal class GermanTokenFactory51 : System.Text.RegularExpressions.RegexRunnerFactory
    {
        /// <summary>
        /// The base Regex calls this whenever it needs a runner, and each call returns a new
        /// instance that is not shared.
        /// </summary>
        protected override System.Text.RegularExpressions.RegexRunner CreateInstance()
        {
            return new GermanTokenRunner51();
        }
    }

    /// <summary>
    /// Use it like any Regex, for example with Matches over a source text. Whitespace and comments
    /// have their own groups, so they come back as tokens instead of being skipped.
    /// </summary>
    public class GermanToken : System.Text.RegularExpressions.Regex
    {
        public GermanToken()
        {
            // At each position the alternatives are tried left to right and the first that
            // succeeds wins, so the order of the alternatives decides how ambiguous text is
            // classified. For example, Constant comes before Operation, so "+5" becomes a signed
            // constant. CommentBlock nests through the DEPTH balancing group: in "(* a (* b *) c
            // *)" the inner "(*" pushes DEPTH, its "*)" pops it, and (?(DEPTH)(?!)) fails the
            // match if any push is left open. LabelTarget needs a following ":" that is not ":=",
            // ":P", ":QI" or ":digits", so assignments and modifiers are not read as labels. In
            // time literals, M(?!S) keeps "MS" from being read as minutes, so "T#1H_30M" yields
            // Hours=1 and Minutes=30.
            pattern = @"(?<CommentBlock>\(\*
											(?>
												(?<NESTED>([^(*]|\*(?!\))|\((?!\*)|(?<!\*)\))+)
												|
												\(\* (?<DEPTH>)
												|
												\*\) (?<-DEPTH>)
											)*
											(?(DEPTH)(?!))
											\*\)) |(?<LineComment>\/\/.*(\n|$)) |(?<Identifier>(?<=(?:^\s*)|(?::\s*))(L|T)(?=\s+)) |(?<LabelTarget>\#?([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*(?=\s*(\(\*
											(?>
												(?<NESTED>([^(*]|\*(?!\))|\((?!\*)|(?<!\*)\))+)
												|
												\(\* (?<DEPTH>)
												|
												\*\) (?<-DEPTH>)
											)*
											(?(DEPTH)(?!))
											\*\)\s*)*\:(?!\=|P|QI|[0-9]+))) |(?<SliceModifier>%(X|B|W|D)[0-9]+)|(?<AbsoluteOperand>((?<CodeBlockAbs>%?(S?FC|S?FB|OB))\s*(?<Num>(\d(_?\d)*)))|((?<DBBlockAbs>%?(S?D(B|I)))\s*(?<Num>(\d(_?\d)*)))|((?<TypeBlockAbs>%?(S?FB|UDT))\s*(?<Num>(\d(_?\d)*)))|((?<GermanRangeByte>%?([EAML]|PE|PA|DI|DB)B)\s*(?<Byte>(\d(_?\d)*)(:P)?))|((?<GermanRangeWord>%?([EAML]|PE|PA|DI|DB)W)\s*(?<Byte>(\d(_?\d)*)(:P)?))|((?<GermanRangeDWord>%?([EAML]|PE|PA|DI|DB)D)\s*(?<Byte>(\d(_?\d)*)(:P)?))|((?<GermanTimer>%?T)\s*(?<Byte>(\d(_?\d)*)))|((?<GermanCounter>%?Z)\s*(?<Byte>(\d(_?\d)*)))|((?<GermanRangeBit>%?([EAML]|DIX|DBX))\s*(?<Byte>(\d(_?\d)*))\.(?<Bit>(\d(_?\d)*)(:P)?))) (?=\b) |(?<Whitespace>[\s\n\r]+) |(?<SKZ>""([^""])*(""|$|\n))(?<Modifier>\s*:\s*(P|QI|[0-9]+))?|(?<Constant>(2\#(0|1)(_?(0|1))*)|(8\#(0|1|2|3|4|5|6|7)(_?(0|1|2|3|4|5|6|7))*)|(10\#(0|1|2|3|4|5|6|7|8|9)(_?(0|1|2|3|4|5|6|7|8|9))*)|(16\#(0|1|2|3|4|5|6|7|8|9|A|B|C|D|E|F)(_?(0|1|2|3|4|5|6|7|8|9|A|B|C|D|E|F))*)|((C\#(\d(_?\d)*)))|(([+-]?(\d(_?\d)*)\.(\d(_?\d)*)|[+-]?(\d(_?\d)*))([eE][+-]?(\d(_?\d)*))?)|((?<S5Time>(?:S5)?T(?:IME)?)\#(?=[\+\-]?\d(?:_?\d)*(\.\d(?:_?\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\+\-])?
								(?:(?<Days>\d(?:_?\d)*)(?:\.(?<DFrac>\d(?:_?\d)*))?D_?)?
								(?:(?<Hours>\d(?:_?\d)*)(?:\.(?<HFrac>\d(?:_?\d)*))?H_?)?
								(?:(?<Minutes>\d(?:_?\d)*)(?:\.(?<MFrac>\d(?:_?\d)*))?M(?!S)_?)?
								(?:(?<Seconds>\d(?:_?\d)*)(?:\.(?<SFrac>\d(?:_?\d)*))?S_?)?
								(?:(?<Milleseconds>\d(?:_?\d)*)(?:\.(?<MSFrac>\d(?:_?\d)*))?MS)?)|((?<LTime>(?:L)?T(?:IME)?)\#(?=[\+\-]?\d(?:_?\d)*(\.\d(?:_?\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS_?)|(US_?)|(NS)))(?<Sign>[\+\-])?
								(?:(?<Days>\d(?:_?\d)*)(?:\.(?<DFrac>\d(?:_?\d)*))?D_?)?
								(?:(?<Hours>\d(?:_?\d)*)(?:\.(?<HFrac>\d(?:_?\d)*))?H_?)?
								(?:(?<Minutes>\d(?:_?\d)*)(?:\.(?<MFrac>\d(?:_?\d)*))?M(?!S)_?)?
								     (?:(?<Seconds>\d(?:_?\d)*)(?:\.(?<SFrac> \d(?:_?\d)*))?S_?)?
								(?:(?<Milleseconds>\d(?:_?\d)*)(?:\.(?<MSFrac>\d(?:_?\d)*))?MS_?)?
                                (?:(?<Microseconds>\d(?:_?\d)*)(?:\.(?<USFrac>\d(?:_?\d)*))?US_?)?
                                 (?:(?<Nanoseconds>\d(?:_?\d)*)(?:\.(?<NSFrac>\d(?:_?\d)*))?NS)?)|((?<Date>D(?:ATE)?)\#(?<Year>\d(?:_?\d)*)\-(?<Month>\d(?:_?\d)*)\-(?<Day>\d(?:_?\d)*))|((?<Tod>T(OD|IME_OF_DAY))\#(?<Hour>\d(_?\d)*)\:(?<Minute>\d(_?\d)*)\:(?<Second>\d(_?\d)*)(\.(?<Millisecond>\d(_?\d)*))?)|((?<LTod>LT(OD|IME_OF_DAY))\#(?<Hour>\d(_?\d)*)\:(?<Minute>\d(_?\d)*)\:(?<Second>\d(_?\d)*)(\.(?<Millisecond>\d(_?\d)*))?)|((?<DT>D(T|ATE_AND_TIME))\#
					(?<Year>\d(_?\d)*)\-(?<Month>\d(_?\d)*)\-(?<Day>\d(_?\d)*)\-
					(?<Hour>\d(_?\d)*)\:(?<Minute>\d(_?\d)*)\:(?<Second>\d(_?\d)*)(\.(?<Millisecond>\d(_?\d)*))?)|((?<DTL>D(TL|ATE_AND_LTIME))\#
					                    (?<Year>\d(_?\d)*)\-(?<Month>\d(_?\d)*)\-(?<Day>\d(_?\d)*)\-
					                    (?<Hour>\d(_?\d)*)\:(?<Minute>\d(_?\d)*)\:(?<Second>\d(_?\d)*)(\.(?<Nanosecond>\d(_?\d)*))?)|((?<LDT>LD(T|ATE_AND_TIME))\#
					(?<Year>\d(_?\d)*)\-(?<Month>\d(_?\d)*)\-(?<Day>\d(_?\d)*)\-    
					(?<Hour>\d(_?\d)*)\:(?<Minute>\d(_?\d)*)\:(?<Second>\d(_?\d)*)(\.(?<Millisecond>\d(_?\d)*))?)|(((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\#)?(?<SixteenHash>16\#)[_0-9a-f]*)|((?<ByteVector>B\#\s*\(\s*\-?(\d(_?\d)*)\s*,\s*\-?(\d(_?\d)*)(?:\s*,\s*\-?(\d(_?\d)*)\s*,\s*\-?(\d(_?\d)*))?(?:\s*,\s*\-?(\d(_?\d)*)\s*,\s*\-?(\d(_?\d)*)\s*,\s*\-?(\d(_?\d)*)\s*,\s*\-?(\d(_?\d)*))?\s*\)))|(L\#\s*(\d(_?\d)*)\s+([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*\s+(\d(_?\d)*))|((L\#)?[+-]?(\d(_?\d)*))|('[^']*(?:['\n]|$))|(P\#(\s*(DB\s*(\d(_?\d)*)\s*\.)?\s*(E|A|M|DBX|DIX|L|P)?\s*(?<UDec1>(\d(_?\d)*))\.(?<UDec2>(\d(_?\d)*))|\#?([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*|\#?""([^""])*(""|$|\n))(\s+([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*\s+(\d(_?\d)*))?)) |(?<Operation>(?:[\+\-\*\//>/<=](?:(?<=\<)\>)?(?:(?<=[\>\<\=])\=)?[ird])|(?:\+AR[12])|(?::=)|(?:REF\b)|(?:MCR\()|(?:[UOX]N?\()|(?:[\<\>\!=](=|(?<=<)>)?0)|(?:\)MCR)|\.{1,2}|[\^°|!&\~{}`?\!%\&\?@\^`{-¿\[\]+\-\*\(\)\/\>\<:,;=]|(?:RND[+-]?(?!(\w)))|(_|%)(?=_)) |(?<Identifier>(?<BackslashStart>\\)?(?<InternalFolder>(\#?(?<Ident>([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*)|(?<SKZ>(\#?""([^""])*(""|$|\n)|_\.""([^""])*(""|$|\n)))|(?<Dot>\.)|(?<DotDot>\.\.))(?<Backslash>\\))*(\#?(?<Ident>([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*)|(?<SKZ>(\#?""([^""])*(""|$|\n)|_\.""([^""])*(""|$|\n)))))(?<Modifier>\s*:\s*(P|QI|[0-9]+))?|(?<Identifier>(_ |(\#?([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*|_\.([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*)))(?<Modifier>\s*:\s*(P|QI|[0-9]+))?|(?<Operation>[\#\\])";
            // IgnorePatternWhitespace lets the pattern span several indented lines, but it also
            // drops unescaped spaces outside character classes, such as the one before \d in
            // SFrac. ExplicitCapture keeps unnamed parentheses from capturing, so only the named
            // groups appear in the tables below. Multiline lets ^ and $ match at line breaks,
            // which the line-start lookbehind and the line-comment end depend on. IgnoreCase with
            // CultureInvariant accepts "t#5s" as readily as "T#5S", whatever the current culture.
            roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            // Negative ten thousand ticks is minus one millisecond, the value of
            // Regex.InfiniteMatchTimeout, so by default matching never times out.
            internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
            // The factory is what links this Regex to GermanTokenRunner51.
            factory = new GermanTokenFactory51();
            // Each name maps to the group number used by the runner, for example "Identifier" to
            // 5. A name that occurs several times in the pattern, such as Identifier, SKZ, Num or
            // Byte, shares one number, so a caller reading that group gets whichever alternative
            // matched. These entries must stay in step with capslist and with the pattern's group
            // numbering.
            capnames = new System.Collections.Hashtable();
            capnames.Add("USFrac", 39);
            capnames.Add("UDec2", 60);
            capnames.Add("UDec1", 59);
            capnames.Add("Second", 49);
            capnames.Add("Hour", 47);
            capnames.Add("Millisecond", 50);
            capnames.Add("Year", 43);
            capnames.Add("Microseconds", 38);
            capnames.Add("Constant", 24);
            capnames.Add("MSFrac", 36);
            capnames.Add("Whitespace", 21);
            capnames.Add("DFrac", 28);
            capnames.Add("GermanCounter", 18);
            capnames.Add("Month", 44);
            capnames.Add("Date", 42);
            capnames.Add("Bit", 20);
            capnames.Add("Minutes", 31);
            capnames.Add("InternalFolder", 63);
            capnames.Add("GermanRangeWord", 15);
            capnames.Add("S5Time", 25);
            capnames.Add("Dot", 65);
            capnames.Add("Milleseconds", 35);
            capnames.Add("BackslashStart", 62);
            capnames.Add("0", 0);
            capnames.Add("DEPTH", 3);
            capnames.Add("LTime", 37);
            capnames.Add("LabelTarget", 6);
            capnames.Add("GermanTimer", 17);
            capnames.Add("Seconds", 33);
            capnames.Add("Ident", 64);
            capnames.Add("HexType", 56);
            capnames.Add("Modifier", 23);
            capnames.Add("GermanRangeBit", 19);
            capnames.Add("Operation", 61);
            capnames.Add("GermanRangeByte", 13);
            capnames.Add("LTod", 51);
            capnames.Add("Byte", 14);
            capnames.Add("SixteenHash", 57);
            capnames.Add("LDT", 55);
            capnames.Add("NESTED", 2);
            capnames.Add("Nanosecond", 54);
            capnames.Add("NSFrac", 41);
            capnames.Add("Day", 45);
            capnames.Add("MFrac", 32);
            capnames.Add("Days", 27);
            capnames.Add("Num", 10);
            capnames.Add("DTL", 53);
            capnames.Add("CodeBlockAbs", 9);
            capnames.Add("ByteVector", 58);
            capnames.Add("DotDot", 66);
            capnames.Add("TypeBlockAbs", 12);
            capnames.Add("LineComment", 4);
            capnames.Add("Nanoseconds", 40);
            capnames.Add("AbsoluteOperand", 8);
            capnames.Add("DT", 52);
            capnames.Add("SKZ", 22);
            capnames.Add("SliceModifier", 7);
            capnames.Add("SFrac", 34);
            capnames.Add("Hours", 29);
            capnames.Add("Backslash", 67);
            capnames.Add("Minute", 48);
            capnames.Add("HFrac", 30);
            capnames.Add("DBBlockAbs", 11);
            capnames.Add("CommentBlock", 1);
            capnames.Add("Sign", 26);
            capnames.Add("Tod", 46);
            capnames.Add("GermanRangeDWord", 16);
            capnames.Add("Identifier", 5);
            // The index of each name equals its number in capnames: capslist[5] is "Identifier"
            // and capslist[67] is "Backslash".
            capslist = new String[] {
    "0",
    "CommentBlock",
    "NESTED",
    "DEPTH",
    "LineComment",
    "Identifier",
    "LabelTarget",
    "SliceModifier",
    "AbsoluteOperand",
    "CodeBlockAbs",
    "Num",
    "DBBlockAbs",
    "TypeBlockAbs",
    "GermanRangeByte",
    "Byte",
    "GermanRangeWord",
    "GermanRangeDWord",
    "GermanTimer",
    "GermanCounter",
    "GermanRangeBit",
    "Bit",
    "Whitespace",
    "SKZ",
    "Modifier",
    "Constant",
    "S5Time",
    "Sign",
    "Days",
    "DFrac",
    "Hours",
    "HFrac",
    "Minutes",
    "MFrac",
    "Seconds",
    "SFrac",
    "Milleseconds",
    "MSFrac",
    "LTime",
    "Microseconds",
    "USFrac",
    "Nanoseconds",
    "NSFrac",
    "Date",
    "Year",
    "Month",
    "Day",
    "Tod",
    "Hour",
    "Minute",
    "Second",
    "Millisecond",
    "LTod",
    "DT",
    "DTL",
    "Nanosecond",
    "LDT",
    "HexType",
    "SixteenHash",
    "ByteVector",
    "UDec1",
    "UDec2",
    "Operation",
    "BackslashStart",
    "InternalFolder",
    "Ident",
    "Dot",
    "DotDot",
    "Backslash"};
            // Group numbers run from 0 to 67, so 68 groups in all, counting the whole-match group
            // "0".
            capsize = 68;
            // Runs last, after every field above is set, and runs once per instance. The timeout
            // overload reaches it only through this().
            InitializeReferences();
        }

        public GermanToken(TimeSpan matchTimeout)
          : this()
        {
            // Rejects values that are neither positive nor infinite before the default infinite
            // timeout set by this() is overwritten.
            Regex.ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
