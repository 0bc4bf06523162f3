/*
 * Splits PLC source text into tokens: nested block comments, line comments, labels, absolute
 * addresses such as DB10 or %MW20, quoted names, typed constants, operators and identifiers. Each
 * token kind is reported through its own named group. The InternationalToken constructor fills the
 * protected fields that the Regex base class reads: pattern, options, timeout and group tables. It
 * also supplies a factory, which the base class calls to get InternationalTokenRunner52 instances.
 * Callers use the usual Regex methods and check which named group succeeded to learn the token
 * kind.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages {
	internal partial class InternationalTokenRunner52: RegexRunner {
		/// <summary>
		/// Returning true tells the base scan loop that every start position is worth an attempt,
		/// so no first-character filtering skips ahead.
		/// </summary>
		protected override bool FindFirstChar() {
			return true;
		}

		protected override void InitTrackCount() {
			// The base runner reads runtrackcount when it sizes its backtracking storage before
			// matching.
			runtrackcount = 1370;
		}
	}

	internal class InternationalTokenFactory52: RegexRunnerFactory {
		/// <summary>
		/// The Regex base class calls this whenever it needs a runner; each call returns a new
		/// runner object that carries its own match state.
		/// </summary>
		protected override RegexRunner CreateInstance() {
			return new InternationalTokenRunner52();
		}
	}

	/// <summary>
	/// Derives from Regex without passing a pattern to a base constructor and instead assigns the
	/// protected fields directly; the named groups set up below are what callers use to tell token
	/// kinds apart.
	/// </summary>
	public class InternationalToken: Regex {
		/// <summary>
		/// Initializes a new instance of the <see cref="Regex"/> class.
		/// </summary>
		public InternationalToken() {
			// Alternatives are tried left to right at each position and the first that succeeds
			// wins, so their order decides the token kind. In "x := 1" the LabelTarget lookahead
			// needs a colon not followed by "=", so "x" falls through to a later Identifier branch
			// and ":=" becomes an Operation. CommentBlock balances on DEPTH: in "(* a (* b *) c
			// *)" the inner "(*" pushes DEPTH and its "*)" pops it. The loop stops at the last
			// "*)" because DEPTH is empty, (?(DEPTH)(?!)) passes, and the whole text is one token.
			pattern = "(?<CommentBlock>\\(\\*\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t(?>\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t(?<NESTED>([^(*]|\\*(?!\\))|\\((?!\\*)|(?<!\\*)\\))+)\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t|\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t\\(\\* (?<DEPTH>)\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t|\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t\\*\\) (?<-DEPTH>)\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t)*\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t(?(DEPTH)(?!))\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\\*\\)) |(?<LineComment>\\/\\/.*(\\n|$)) |(?<Identifier>(?<=(?:^\\s*)|(?::\\s*))L(?=\\s+)) |(?<LabelTarget>\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*(?=\\s*(\\(\\*\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t(?>\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t(?<NESTED>([^(*]|\\*(?!\\))|\\((?!\\*)|(?<!\\*)\\))+)\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t|\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t\\(\\* (?<DEPTH>)\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t|\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\t\\*\\) (?<-DEPTH>)\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t)*\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t(?(DEPTH)(?!))\r\n" +
				"\t\t\t\t\t\t\t\t\t\t\t\\*\\)\\s*)*\\:(?!\\=|P|QI|[0-9]+|P|QI|[0-9]+))) |(?<SliceModifier>%(X|B|W|D)[0-9]+)|(?<AbsoluteOperand>((?<CodeBlockAbs>%?(S?FC|S?FB|OB))\\s*(?<Num>(\\d(_?\\d)*)))|((?<DBBlockAbs>%?(S?D(B|I)))\\s*(?<Num>(\\d(_?\\d)*)))|((?<TypeBlockAbs>%?(S?FB|UDT))\\s*(?<Num>(\\d(_?\\d)*)))|((?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?))|((?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?))|((?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?))|((?<InternationalTimer>%?T)\\s*(?<Byte>(\\d(_?\\d)*)))|((?<InternationalCounter>%?C)\\s*(?<Byte>(\\d(_?\\d)*)))|((?<InternationalRangeBit>%?([IQML]|DIX|DBX))\\s*(?<Byte>(\\d(_?\\d)*))\\.(?<Bit>(\\d(_?\\d)*)(:P)?))) (?=\\b) |(?<Whitespace>[\\s\\n\\r]+) |(?<SKZ>\"([^\"])*(\"|$|\\n))(?<Modifier>\\s*:\\s*(P|QI|[0-9]+))?|(?<Constant>(2\\#(0|1)(_?(0|1))*)|(8\\#(0|1|2|3|4|5|6|7)(_?(0|1|2|3|4|5|6|7))*)|(10\\#(0|1|2|3|4|5|6|7|8|9)(_?(0|1|2|3|4|5|6|7|8|9))*)|(16\\#(0|1|2|3|4|5|6|7|8|9|A|B|C|D|E|F)(_?(0|1|2|3|4|5|6|7|8|9|A|B|C|D|E|F))*)|((C\\#(\\d(_?\\d)*)))|(([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?)|((?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?)|((?<LTime>(?:L)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS_?)|(US_?)|(NS)))(?<Sign>[\\+\\-])?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n" +
				"\t\t\t\t\t\t\t\t     (?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac> \\d(?:_?\\d)*))?S_?)?\r\n" +
				"\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS_?)?\r\n" +
				"                                (?:(?<Microseconds>\\d(?:_?\\d)*)(?:\\.(?<USFrac>\\d(?:_?\\d)*))?US_?)?\r\n" +
				"                                 (?:(?<Nanoseconds>\\d(?:_?\\d)*)(?:\\.(?<NSFrac>\\d(?:_?\\d)*))?NS)?)|((?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*))|((?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)|((?<LTod>LT(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)|((?<DT>D(T|ATE_AND_TIME))\\#\r\n" +
				"\t\t\t\t\t(?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-\r\n" +
				"\t\t\t\t\t(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)|((?<DTL>D(TL|ATE_AND_LTIME))\\#\r\n" +
				"\t\t\t\t\t                    (?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-\r\n" +
				"\t\t\t\t\t                    (?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Nanosecond>\\d(_?\\d)*))?)|((?<LDT>LD(T|ATE_AND_TIME))\\#\r\n" +
				"\t\t\t\t\t(?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-    \r\n" +
				"\t\t\t\t\t(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)|(((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)[_0-9a-f]*)|((?<ByteVector>B\\#\\s*\\(\\s*\\-?(\\d(_?\\d)*)\\s*,\\s*\\-?(\\d(_?\\d)*)(?:\\s*,\\s*\\-?(\\d(_?\\d)*)\\s*,\\s*\\-?(\\d(_?\\d)*))?(?:\\s*,\\s*\\-?(\\d(_?\\d)*)\\s*,\\s*\\-?(\\d(_?\\d)*)\\s*,\\s*\\-?(\\d(_?\\d)*)\\s*,\\s*\\-?(\\d(_?\\d)*))?\\s*\\)))|(L\\#\\s*(\\d(_?\\d)*)\\s+([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)*))|((L\\#)?[+-]?(\\d(_?\\d)*))|('[^']*(?:['\\n]|$))|(P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(I|Q|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))(\\s+([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)*))?)) |(?<Operation>(?:[\\+\\-\\*\\//>/<=](?:(?<=\\<)\\>)?(?:(?<=[\\>\\<\\=])\\=)?[ird])|(?:\\+AR[12])|(?::=)|(?:REF\\b)|(?:MCR\\()|(?:[AOX]N?\\()|(?:[\\<\\>\\!=](=|(?<=<)>)?0)|(?:\\)MCR)|\\.{1,2}|[\\^°|!&\\~{}`?\\!%\\&\\?@\\^`{-¿\\[\\]+\\-\\*\\(\\)\\/\\>\\<:,;=]|(?:RND[+-]?(?!(\\w)))|(_|%)(?=_)) |(?<Identifier>(?<BackslashStart>\\\\)?(?<InternalFolder>(\\#?(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)|(?<SKZ>(\\#?\"([^\"])*(\"|$|\\n)|_\\.\"([^\"])*(\"|$|\\n)))|(?<Dot>\\.)|(?<DotDot>\\.\\.))(?<Backslash>\\\\))*(\\#?(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)|(?<SKZ>(\\#?\"([^\"])*(\"|$|\\n)|_\\.\"([^\"])*(\"|$|\\n)))))(?<Modifier>\\s*:\\s*(P|QI|[0-9]+))?|(?<Identifier>(_ |(\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|_\\.([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)))(?<Modifier>\\s*:\\s*(P|QI|[0-9]+))?|(?<Operation>[\\#\\\\])";
			// IgnorePatternWhitespace makes the tabs, line breaks and spaces laid out inside the
			// pattern meaningless, which is why literal # characters are escaped. ExplicitCapture
			// stops unnamed parentheses from capturing, so only the named groups below exist.
			// IgnoreCase lets "db10" match DBBlockAbs like "DB10". Multiline makes ^ and $ work
			// per line, as LineComment and the leading L Identifier branch rely on.
			roptions = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
			// Minus 10000 ticks is minus one millisecond, the value Regex uses for an infinite
			// timeout, so this constructor alone gives matches that never time out; the TimeSpan
			// overload replaces it.
			internalMatchTimeout = TimeSpan.FromTicks(-10000L);
			factory = new InternationalTokenFactory52();
			// Maps group names to numbers for lookups such as Groups["Num"]. A name used in
			// several branches maps to one number, so Identifier, which appears in three branches,
			// reports as group 5 whichever branch matched.
			capnames = new Hashtable();
			capnames.Add("USFrac", 39);
			capnames.Add("UDec2", 60);
			capnames.Add("UDec1", 59);
			capnames.Add("Second", 49);
			capnames.Add("Hour", 47);
			capnames.Add("Millisecond", 50);
			capnames.Add("Year", 43);
			capnames.Add("Microseconds", 38);
			capnames.Add("InternationalRangeBit", 19);
			capnames.Add("Constant", 24);
			capnames.Add("MSFrac", 36);
			capnames.Add("Whitespace", 21);
			capnames.Add("DFrac", 28);
			capnames.Add("0", 0);
			capnames.Add("Month", 44);
			capnames.Add("InternationalRangeWord", 15);
			capnames.Add("Date", 42);
			capnames.Add("Bit", 20);
			capnames.Add("InternationalCounter", 18);
			capnames.Add("Minutes", 31);
			capnames.Add("InternalFolder", 63);
			capnames.Add("DT", 52);
			capnames.Add("S5Time", 25);
			capnames.Add("Dot", 65);
			capnames.Add("Milleseconds", 35);
			capnames.Add("BackslashStart", 62);
			capnames.Add("DEPTH", 3);
			capnames.Add("LTime", 37);
			capnames.Add("LabelTarget", 6);
			capnames.Add("InternationalRangeDWord", 16);
			capnames.Add("Seconds", 33);
			capnames.Add("Ident", 64);
			capnames.Add("HexType", 56);
			capnames.Add("Modifier", 23);
			capnames.Add("Operation", 61);
			capnames.Add("InternationalRangeByte", 13);
			capnames.Add("LTod", 51);
			capnames.Add("Byte", 14);
			capnames.Add("Backslash", 67);
			capnames.Add("LDT", 55);
			capnames.Add("NESTED", 2);
			capnames.Add("Nanosecond", 54);
			capnames.Add("NSFrac", 41);
			capnames.Add("Day", 45);
			capnames.Add("MFrac", 32);
			capnames.Add("Days", 27);
			// Num is shared by the code, DB and type block branches, so for "DB10" DBBlockAbs
			// holds "DB" and Num holds "10". Byte likewise holds the address number of range,
			// timer and counter operands, for example "20" in "%MW20".
			capnames.Add("Num", 10);
			capnames.Add("DTL", 53);
			capnames.Add("CodeBlockAbs", 9);
			capnames.Add("ByteVector", 58);
			capnames.Add("LineComment", 4);
			capnames.Add("DotDot", 66);
			capnames.Add("TypeBlockAbs", 12);
			capnames.Add("InternationalTimer", 17);
			capnames.Add("CommentBlock", 1);
			capnames.Add("Nanoseconds", 40);
			capnames.Add("AbsoluteOperand", 8);
			capnames.Add("SixteenHash", 57);
			capnames.Add("SKZ", 22);
			capnames.Add("SliceModifier", 7);
			capnames.Add("SFrac", 34);
			capnames.Add("Hours", 29);
			capnames.Add("Minute", 48);
			capnames.Add("HFrac", 30);
			capnames.Add("DBBlockAbs", 11);
			capnames.Add("Sign", 26);
			capnames.Add("Tod", 46);
			capnames.Add("Identifier", 5);
			// Reverse table indexed by group number: capslist[i] holds the name whose capnames
			// entry is i, for i from 0 to 67, consistent with capsize.
			capslist = new String[68];
			capslist[0] = "0";
			capslist[1] = "CommentBlock";
			capslist[2] = "NESTED";
			capslist[3] = "DEPTH";
			capslist[4] = "LineComment";
			capslist[5] = "Identifier";
			capslist[6] = "LabelTarget";
			capslist[7] = "SliceModifier";
			capslist[8] = "AbsoluteOperand";
			capslist[9] = "CodeBlockAbs";
			capslist[10] = "Num";
			capslist[11] = "DBBlockAbs";
			capslist[12] = "TypeBlockAbs";
			capslist[13] = "InternationalRangeByte";
			capslist[14] = "Byte";
			capslist[15] = "InternationalRangeWord";
			capslist[16] = "InternationalRangeDWord";
			capslist[17] = "InternationalTimer";
			capslist[18] = "InternationalCounter";
			capslist[19] = "InternationalRangeBit";
			capslist[20] = "Bit";
			capslist[21] = "Whitespace";
			capslist[22] = "SKZ";
			capslist[23] = "Modifier";
			capslist[24] = "Constant";
			capslist[25] = "S5Time";
			capslist[26] = "Sign";
			capslist[27] = "Days";
			capslist[28] = "DFrac";
			capslist[29] = "Hours";
			capslist[30] = "HFrac";
			capslist[31] = "Minutes";
			capslist[32] = "MFrac";
			capslist[33] = "Seconds";
			capslist[34] = "SFrac";
			capslist[35] = "Milleseconds";
			capslist[36] = "MSFrac";
			capslist[37] = "LTime";
			capslist[38] = "Microseconds";
			capslist[39] = "USFrac";
			capslist[40] = "Nanoseconds";
			capslist[41] = "NSFrac";
			capslist[42] = "Date";
			capslist[43] = "Year";
			capslist[44] = "Month";
			capslist[45] = "Day";
			capslist[46] = "Tod";
			capslist[47] = "Hour";
			capslist[48] = "Minute";
			capslist[49] = "Second";
			capslist[50] = "Millisecond";
			capslist[51] = "LTod";
			capslist[52] = "DT";
			capslist[53] = "DTL";
			capslist[54] = "Nanosecond";
			capslist[55] = "LDT";
			capslist[56] = "HexType";
			capslist[57] = "SixteenHash";
			capslist[58] = "ByteVector";
			capslist[59] = "UDec1";
			capslist[60] = "UDec2";
			capslist[61] = "Operation";
			capslist[62] = "BackslashStart";
			capslist[63] = "InternalFolder";
			capslist[64] = "Ident";
			capslist[65] = "Dot";
			capslist[66] = "DotDot";
			capslist[67] = "Backslash";
			// Total group count: 67 named groups plus group 0 for the whole match.
			capsize = 68;
			InitializeReferences();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Regex"/> class.
		/// </summary>
		/// <param name="matchTimeout">
		/// A time-out interval, or <see cref="System.Threading.Timeout.InfiniteTimeSpan"/> to indicate that the method should not time out.
		/// </param>
		public InternationalToken(TimeSpan matchTimeout): this() {
			// Rejects a zero, negative (other than infinite) or too-large interval with
			// ArgumentOutOfRangeException before the infinite default is replaced.
			ValidateMatchTimeout(matchTimeout);
			internalMatchTimeout = matchTimeout;
		}
	}
}
