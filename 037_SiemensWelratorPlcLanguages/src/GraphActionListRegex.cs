/*
 * Splits text into tokens (assignment arrows, conversion and math function names, identifiers and
 * literals, brackets, commas, comments, newlines and operators) using one large alternation of
 * named groups; at each position the first alternative that matches decides the token kind.
 * GraphActionListRegex does no matching itself. Its constructor fills the protected fields the
 * Regex base class reads: the pattern, options, timeout and group tables. It also installs
 * GraphActionListRegexFactory67, from which the base class gets GraphActionListRegexRunner67
 * instances that carry out each match. The name and number tables must agree with each other, and
 * InitializeReferences runs only after all of them are set.
 */
namespace Siemens.Welrator.PlcLanguages
{
	using System;
	using System.Collections;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Custom regex runner that contains the generated matching code.
	/// </summary>
	internal partial class GraphActionListRegexRunner67 : System.Text.RegularExpressions.RegexRunner
	{
		/// <returns>True if it should continue matching; otherwise, false.</returns>
		protected override bool FindFirstChar()
		{
			// Returning true without scanning hands every start position straight to the matcher.
			// Nothing is skipped this way: the last alternative, UnknownToken, accepts any single
			// character except a newline, and NewLine accepts the newline, so a match can begin at
			// every position of a non-empty input.
			return true;
		}

		/// <summary>
		/// Before a match, the base runner sizes its initial backtracking storage from
		/// runtrackcount, and this override supplies a fixed figure for it.
		/// </summary>
		protected override void InitTrackCount()
		{
			runtrackcount = 1712;
		}
	}

	/// <summary>
	/// Custom regex factory that creates source-generated regex instances.
	/// </summary>
	internal class GraphActionListRegexFactory67 : System.Text.RegularExpressions.RegexRunnerFactory
	{
		/// <summary>
		/// Each call returns a new runner, so the capture and backtracking stacks a runner holds
		/// belong to that runner alone; the Regex base class calls this whenever it needs a runner.
		/// </summary>
		protected override System.Text.RegularExpressions.RegexRunner CreateInstance() {
			return new GraphActionListRegexRunner67();
		}
	}

	/// <summary>
	/// Every token alternative sits in its own named group, so a caller learns a match's token kind
	/// by checking which group, such as Assign or Identifier, succeeded.
	/// </summary>
	public class GraphActionListRegex : System.Text.RegularExpressions.Regex
	{
		/// <summary>
		/// Builds the instance with no match timeout; the TimeSpan overload bounds matching time
		/// instead.
		/// </summary>
		public GraphActionListRegex() {
			// Alternatives are tried left to right at each position, so their order settles
			// overlaps. "=>" becomes AssignOut. "ROL_INT" becomes BinaryFunc because BinaryFunc
			// precedes Identifier. "ROL_FOO" fails BinaryFunc, since after "ROL" neither a listed
			// type nor a word boundary follows, and falls through to later alternatives.
			// "INT_TO_REAL" and "SQRT" match UnaryFunc, and the literal "???" is accepted where a
			// type name may stand. LineComment, "//" to the end of the line, precedes Operator, so
			// "//" is not read as two "/" operators.
			pattern = "(?<AssignOut>(=\\>))|(?<Assign>(\\:=))|(?<BinaryFunc>((ROL|ROR|SHL|SHR)((_(((LR" +
				"EAL|REAL|LINT|DINT|INT|SINT|ULINT|UDINT|UINT|USINT|LWORD|DWORD|WORD|BYTE|WCHAR|CH" +
				"AR|BOOL)(?=\\b))|(\\?\\?\\?)))|(?=\\b))))|(?<UnaryFunc>(((CONVERT|(\\?\\?\\?|(BCD|DB_AN" +
				"Y|(LREAL|REAL|LINT|DINT|INT|SINT|ULINT|UDINT|UINT|USINT|LWORD|DWORD|WORD|BYTE|WC" +
				"HAR|CHAR|BOOL)))_TO_(((BCD|DB_ANY|(LREAL|REAL|LINT|DINT|INT|SINT|ULINT|UDINT|UIN" +
				"T|USINT|LWORD|DWORD|WORD|BYTE|WCHAR|CHAR|BOOL))(?=\\b))|\\?\\?\\?))|((ROUND|TRUNC|FLOOR" +
				"|CEIL|NEG|ABS|SQRT|SQR|LN|EXP|ASIN|SIN|ACOS|COS|ATAN|TAN|NOT|SWAP|RLDA|RRDA)((_(((" +
				"LREAL|REAL|LINT|DINT|INT|SINT|ULINT|UDINT|UINT|USINT|LWORD|DWORD|WORD|BYTE|WCHAR" +
				"|CHAR|BOOL)(?=\\b))|(\\?\\?\\?)))|(?=\\b))))))|(?<Identifier>(((((((W)?CHAR)|((W)?STRING))\\#)?'(((" +
				"?<!\\$)(\\$\\$)*\\$')|[^'\\n])*'?))|(P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(E|I|A" +
				"|Q|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/" +
				":-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*" +
				"|\\#?\"([^\"\\n])*(\"|$|\\n))(\\s+(" +
				"[^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)" +
				"*))?)|((((L)?REAL\\#)?([+-]?(\\d(_?\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+" +
				"-]?(\\d(_?\\d)*))))))|(?<Blank>[ \\t]+)|(?<BracketClose>(\\)))|(?<BracketOpen>(\\())|(?<Call>(CAL" +
				"L(?=\\b)))|(?<Comma>(,))|(?<LineComment>(\\/\\/.*))|(?<NewLine>(\\n))|(?<Operator>(((MOD|AND|O" +
				"R|XOR)(?=\\b))|(\\*\\*|%|\\*|\\/)|((?<!(\\b(LREAL|REAL|LINT|DINT|INT|SINT|ULINT|UDI" +
				"NT|UINT|USINT|LWORD|DWORD|WORD|BYTE|WCHAR|CHAR|BOOL)#))(\\+|\\-))))|(?<S_ALL>(S_ALL(?=\\b)))|(?" +
				"<Identifier>((L\\#[+-]?(\\d(_?\\d)*))|((?<DT>D(T|ATE_AND_TIME))\\#(?<Year>\\d(_?\\" +
				"d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-(?<Hour>\\d(_?\\d)*)\\:(?<Minut" +
				"e>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)|((?<Date>D(?:" +
				"ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*))|((?<Tod>T" +
				"(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\" +
				"d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)|((?<LTod>LT(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?" +
				"\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*" +
				"))?)|((?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d" +
				")*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?(?:(?<Days>\\d(?:_?\\d)*)(?:" +
				"\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)" +
				"*))?H_?)?(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?(?:(?<S" +
				"econds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?(?:(?<Milleseconds>\\d(?:_?\\d)*" +
				")(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?)|((?<LTime>(?:L)?T(?:IME)?)\\#(?=[\\+\\-]?\\" +
				"d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS_?)|(" +
				"US_?)|(NS)))(?<Sign>[\\+\\-])?(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>" +
				"\\d(?:_?\\d)*))?D_?)?(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d" +
				")*))?H_?)?(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))" +
				"?M(?!S)_?)?(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>" +
				"\\d(?:_?\\d)*))?S_?)?(?:(?<Milleseconds>\\d(?:_?\\d)" +
				"*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS_?)?(?:(" +
				"?<Microseconds>\\d(?:_?\\d)*)(?:\\.(?<USFrac" +
				">\\d(?:_?\\d)*))?US_?)?(?:(?<Nanoseconds>\\d" +
				"(?:_?\\d)*)(?:\\.(?<NSFrac>\\d(?:_?\\d)*))?NS)?)|((" +
				"?<LDT>LD(T|ATE_AND_TIME))\\#(?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*" +
				")\\-(?<Day>\\d(_?\\d)*)\\-(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?" +
				"<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?)" +
				"|((?<DTL>D(TL|ATE_AND_LTIME))\\#(?<Year>\\d(_?\\d)*)" +
				"\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-(?<Hour>\\d(_?\\d)*)" +
				"\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Nanosecond>\\d(_?\\d)*))" +
				"?)|(((((\\#)|(%))?\"([^\"\\n])*\"((\\[(" +
				"[^\\[\\]\\n]|(?<DEPTH>\\[)|(?<-DEPTH>\\]))*(?(DEPTH)(?!))\\])?" +
				")?(\\:P)?)|((((\\#)|(%))?(\")?([^\\.\\(\\)%\\+\\-\\*\\/\\s\\t\\n\"\\:=\\,\\[" +
				"\\]]|((?!\\:=)\\:)|((?<=(\\b(LREAL|REAL|LINT|DINT|INT|SINT|ULINT|UDINT|UINT|USINT" +
				"|LWORD|DWORD|WORD|BYTE|WCHAR|CHAR|BOOL)#))(\\+|\\-)))+\"?)((\\[([^\\[" +
				"\\]\\n]|(?<DEPTH>\\[)|(?<-DEPTH>\\]))*(?(DEPTH)(?!))\\])?" +
				")?(\\:P)?))(\\.((((\\#)|(%))?\"([^\"\\n])*\"((\\[" +
				"([^\\[\\]\\n]|(?<DEPTH>\\[)|(?<-DEPTH>\\]))*(?(DEPTH)(?!))\\])?" +
				")?(\\:P)?)|((((\\#)|(%))?(\")?([^\\.\\(\\)%\\+\\-\\*\\/\\s\\" +
				"t\\n\"\\:=\\,\\[\\]]|((?!\\:=)\\:)|((?<=(\\b(LREAL|RE" +
				"AL|LINT|DINT|INT|SINT|ULINT|UDINT|UINT|USINT|LWORD|DWORD|WORD|BYTE|WCH" +
				"AR|CHAR|BOOL)#))(\\+|\\-)))+\"?)((\\[([^\\[\\]\\n]|(?<DEPTH>\\[)" +
				"|(?<-DEPTH>\\]))*(?(DEPTH)(?!))\\])?)?(\\:P)?)))*)|(([+-]?(\\d(_?" +
				"\\d)*)\\.(\\d(_?\\d)*)|[+-]?(\\d(_?\\d)*))([eE][+-]?(\\d(_?\\d)*))?)))|(?<" +
				"UnknownToken>(.))";
			// IgnoreCase lets keywords match in any case, so "int_to_real" is a UnaryFunc just
			// like "INT_TO_REAL", and CultureInvariant keeps that case folding independent of the
			// current culture. Multiline lets "$" match just before any newline. An unclosed
			// double-quoted name at a line end, such as "Motor, therefore still matches as
			// Identifier without consuming the newline, which is left for the NewLine token.
			roptions = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant;
			// -10000 ticks is -1 millisecond, the value of Regex.InfiniteMatchTimeout, so matching
			// through the parameterless constructor never times out.
			internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
			// The base class obtains its runners from this factory, which ties the pattern text
			// above to GraphActionListRegexRunner67.
			factory = new GraphActionListRegexFactory67();
			// capnames maps a group name to its number for lookups such as Groups["Assign"] and
			// GroupNumberFromName; unnamed groups are entered under their number as a string, so
			// "5" maps to 5.
			capnames = new System.Collections.Hashtable();
			// Named groups are numbered after the unnamed ones: numbered groups run from 0 through
			// 223, and names start at AssignOut with 224, in the order each name first appears in
			// the pattern.
			capnames.Add("BinaryFunc", 226);
			capnames.Add("194", 194);
			capnames.Add("55", 55);
			capnames.Add("141", 141);
			capnames.Add("223", 223);
			capnames.Add("MSFrac", 262);
			capnames.Add("87", 87);
			capnames.Add("97", 97);
			capnames.Add("27", 27);
			capnames.Add("Seconds", 259);
			capnames.Add("17", 17);
			capnames.Add("67", 67);
			capnames.Add("77", 77);
			capnames.Add("47", 47);
			capnames.Add("57", 57);
			capnames.Add("99", 99);
			capnames.Add("BracketOpen", 233);
			capnames.Add("29", 29);
			capnames.Add("39", 39);
			capnames.Add("19", 19);
			capnames.Add("69", 69);
			capnames.Add("79", 79);
			// This table is keyed by exact spelling, so a lookup must use Milleseconds as written
			// here.
			capnames.Add("Milleseconds", 261);
			capnames.Add("59", 59);
			capnames.Add("LTod", 250);
			capnames.Add("173", 173);
			capnames.Add("S_ALL", 239);
			capnames.Add("Tod", 249);
			capnames.Add("220", 220);
			capnames.Add("Operator", 238);
			capnames.Add("LTime", 263);
			capnames.Add("134", 134);
			capnames.Add("198", 198);
			capnames.Add("84", 84);
			capnames.Add("167", 167);
			capnames.Add("96", 96);
			capnames.Add("168", 168);
			capnames.Add("30", 30);
			capnames.Add("144", 144);
			capnames.Add("SFrac", 260);
			capnames.Add("219", 219);
			capnames.Add("DT", 240);
			capnames.Add("179", 179);
			capnames.Add("Assign", 225);
			capnames.Add("Hours", 255);
			capnames.Add("UDec2", 230);
			capnames.Add("LDT", 268);
			capnames.Add("170", 170);
			// In a pointer such as P#M10.0, UDec1 captures 10 and UDec2 captures 0. In
			// P#DB5.DBX2.1 the DB part is matched but captured by no named group, so UDec1 gets 2
			// and UDec2 gets 1.
			capnames.Add("UDec1", 229);
			capnames.Add("176", 176);
			capnames.Add("175", 175);
			capnames.Add("174", 174);
			capnames.Add("Day", 243);
			capnames.Add("85", 85);
			capnames.Add("95", 95);
			capnames.Add("191", 191);
			capnames.Add("190", 190);
			capnames.Add("197", 197);
			capnames.Add("196", 196);
			capnames.Add("25", 25);
			// Because UnknownToken comes last, it catches any one character that no earlier
			// alternative accepts, so unexpected input still yields a token. Its number, 272, is
			// the highest, which fixes capsize below.
			capnames.Add("UnknownToken", 272);
			capnames.Add("15", 15);
			capnames.Add("65", 65);
			capnames.Add("75", 75);
			capnames.Add("45", 45);
			// DEPTH is a balancing group inside bracket indexes. Each "[" pushes a capture and
			// each "]" pops one, and the trailing (?(DEPTH)(?!)) fails while any remain. So
			// "[a[1]]" is taken as one balanced index while "[a[1]" is not.
			capnames.Add("DEPTH", 271);
			capnames.Add("Sign", 252);
			capnames.Add("86", 86);
			capnames.Add("HFrac", 256);
			capnames.Add("138", 138);
			capnames.Add("26", 26);
			capnames.Add("36", 36);
			capnames.Add("Comma", 235);
			capnames.Add("16", 16);
			capnames.Add("66", 66);
			capnames.Add("76", 76);
			capnames.Add("46", 46);
			capnames.Add("56", 56);
			capnames.Add("119", 119);
			capnames.Add("Microseconds", 264);
			capnames.Add("83", 83);
			capnames.Add("93", 93);
			capnames.Add("193", 193);
			capnames.Add("23", 23);
			capnames.Add("33", 33);
			capnames.Add("13", 13);
			capnames.Add("63", 63);
			capnames.Add("73", 73);
			capnames.Add("43", 43);
			capnames.Add("53", 53);
			capnames.Add("172", 172);
			capnames.Add("163", 163);
			capnames.Add("221", 221);
			capnames.Add("159", 159);
			capnames.Add("158", 158);
			capnames.Add("185", 185);
			capnames.Add("178", 178);
			capnames.Add("153", 153);
			capnames.Add("152", 152);
			capnames.Add("37", 37);
			capnames.Add("150", 150);
			capnames.Add("157", 157);
			capnames.Add("156", 156);
			capnames.Add("155", 155);
			capnames.Add("154", 154);
			capnames.Add("Month", 242);
			capnames.Add("137", 137);
			capnames.Add("169", 169);
			capnames.Add("165", 165);
			capnames.Add("52", 52);
			capnames.Add("Blank", 231);
			capnames.Add("S5Time", 251);
			capnames.Add("151", 151);
			capnames.Add("162", 162);
			capnames.Add("161", 161);
			capnames.Add("160", 160);
			capnames.Add("118", 118);
			capnames.Add("166", 166);
			capnames.Add("Nanoseconds", 266);
			capnames.Add("164", 164);
			capnames.Add("149", 149);
			capnames.Add("NSFrac", 267);
			capnames.Add("139", 139);
			capnames.Add("Minute", 245);
			capnames.Add("94", 94);
			capnames.Add("133", 133);
			capnames.Add("24", 24);
			capnames.Add("34", 34);
			capnames.Add("130", 130);
			capnames.Add("14", 14);
			capnames.Add("64", 64);
			capnames.Add("74", 74);
			capnames.Add("44", 44);
			capnames.Add("54", 54);
			capnames.Add("81", 81);
			capnames.Add("91", 91);
			capnames.Add("143", 143);
			capnames.Add("212", 212);
			capnames.Add("Second", 246);
			capnames.Add("21", 21);
			capnames.Add("31", 31);
			capnames.Add("AssignOut", 224);
			capnames.Add("11", 11);
			capnames.Add("61", 61);
			capnames.Add("71", 71);
			capnames.Add("41", 41);
			capnames.Add("51", 51);
			capnames.Add("BracketClose", 232);
			capnames.Add("82", 82);
			capnames.Add("92", 92);
			capnames.Add("192", 192);
			capnames.Add("35", 35);
			capnames.Add("22", 22);
			capnames.Add("32", 32);
			capnames.Add("12", 12);
			capnames.Add("62", 62);
			capnames.Add("72", 72);
			capnames.Add("42", 42);
			capnames.Add("Millisecond", 247);
			capnames.Add("171", 171);
			capnames.Add("DFrac", 254);
			capnames.Add("222", 222);
			capnames.Add("210", 210);
			capnames.Add("211", 211);
			capnames.Add("MFrac", 258);
			capnames.Add("213", 213);
			capnames.Add("214", 214);
			capnames.Add("215", 215);
			capnames.Add("216", 216);
			capnames.Add("217", 217);
			capnames.Add("Date", 248);
			capnames.Add("148", 148);
			capnames.Add("209", 209);
			capnames.Add("Minutes", 257);
			capnames.Add("88", 88);
			capnames.Add("98", 98);
			capnames.Add("140", 140);
			capnames.Add("147", 147);
			capnames.Add("146", 146);
			capnames.Add("145", 145);
			capnames.Add("28", 28);
			// The pattern defines Identifier in two separate alternatives that share number 228,
			// so Groups["Identifier"] succeeds whichever of them matched. Year, Hour, Seconds and
			// the other date and time parts are shared the same way across their literal forms.
			capnames.Add("Identifier", 228);
			capnames.Add("LineComment", 236);
			capnames.Add("18", 18);
			capnames.Add("68", 68);
			capnames.Add("78", 78);
			capnames.Add("48", 48);
			capnames.Add("58", 58);
			capnames.Add("113", 113);
			capnames.Add("112", 112);
			capnames.Add("111", 111);
			capnames.Add("110", 110);
			capnames.Add("117", 117);
			capnames.Add("NewLine", 237);
			capnames.Add("115", 115);
			capnames.Add("114", 114);
			capnames.Add("129", 129);
			capnames.Add("128", 128);
			capnames.Add("132", 132);
			capnames.Add("123", 123);
			capnames.Add("UnaryFunc", 227);
			capnames.Add("121", 121);
			capnames.Add("120", 120);
			capnames.Add("127", 127);
			capnames.Add("126", 126);
			capnames.Add("125", 125);
			capnames.Add("124", 124);
			capnames.Add("Call", 234);
			capnames.Add("195", 195);
			capnames.Add("80", 80);
			capnames.Add("90", 90);
			capnames.Add("Hour", 244);
			capnames.Add("142", 142);
			capnames.Add("38", 38);
			capnames.Add("Nanosecond", 270);
			capnames.Add("10", 10);
			capnames.Add("60", 60);
			capnames.Add("70", 70);
			capnames.Add("40", 40);
			capnames.Add("50", 50);
			capnames.Add("189", 189);
			capnames.Add("188", 188);
			capnames.Add("49", 49);
			capnames.Add("183", 183);
			capnames.Add("182", 182);
			capnames.Add("181", 181);
			capnames.Add("180", 180);
			capnames.Add("Days", 253);
			capnames.Add("186", 186);
			capnames.Add("USFrac", 265);
			capnames.Add("184", 184);
			capnames.Add("Year", 241);
			capnames.Add("116", 116);
			capnames.Add("136", 136);
			capnames.Add("89", 89);
			capnames.Add("200", 200);
			capnames.Add("201", 201);
			capnames.Add("202", 202);
			capnames.Add("203", 203);
			capnames.Add("204", 204);
			capnames.Add("205", 205);
			capnames.Add("206", 206);
			capnames.Add("207", 207);
			capnames.Add("8", 8);
			capnames.Add("9", 9);
			capnames.Add("187", 187);
			capnames.Add("2", 2);
			capnames.Add("3", 3);
			capnames.Add("0", 0);
			capnames.Add("1", 1);
			capnames.Add("6", 6);
			capnames.Add("7", 7);
			capnames.Add("4", 4);
			capnames.Add("5", 5);
			capnames.Add("135", 135);
			capnames.Add("109", 109);
			capnames.Add("108", 108);
			capnames.Add("177", 177);
			capnames.Add("103", 103);
			capnames.Add("102", 102);
			capnames.Add("101", 101);
			capnames.Add("100", 100);
			capnames.Add("107", 107);
			capnames.Add("106", 106);
			capnames.Add("105", 105);
			capnames.Add("104", 104);
			capnames.Add("20", 20);
			capnames.Add("199", 199);
			capnames.Add("131", 131);
			capnames.Add("DTL", 269);
			capnames.Add("122", 122);
			capnames.Add("208", 208);
			capnames.Add("218", 218);
			// capslist is the reverse table, indexed by group number, and capslist[n] must name
			// the group that capnames maps to n; for example, index 224 holds AssignOut and index
			// 272 holds UnknownToken.
			capslist = new string[] {
				"0",
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9",
				"10",
				"11",
				"12",
				"13",
				"14",
				"15",
				"16",
				"17",
				"18",
				"19",
				"20",
				"21",
				"22",
				"23",
				"24",
				"25",
				"26",
				"27",
				"28",
				"29",
				"30",
				"31",
				"32",
				"33",
				"34",
				"35",
				"36",
				"37",
				"38",
				"39",
				"40",
				"41",
				"42",
				"43",
				"44",
				"45",
				"46",
				"47",
				"48",
				"49",
				"50",
				"51",
				"52",
				"53",
				"54",
				"55",
				"56",
				"57",
				"58",
				"59",
				"60",
				"61",
				"62",
				"63",
				"64",
				"65",
				"66",
				"67",
				"68",
				"69",
				"70",
				"71",
				"72",
				"73",
				"74",
				"75",
				"76",
				"77",
				"78",
				"79",
				"80",
				"81",
				"82",
				"83",
				"84",
				"85",
				"86",
				"87",
				"88",
				"89",
				"90",
				"91",
				"92",
				"93",
				"94",
				"95",
				"96",
				"97",
				"98",
				"99",
				"100",
				"101",
				"102",
				"103",
				"104",
				"105",
				"106",
				"107",
				"108",
				"109",
				"110",
				"111",
				"112",
				"113",
				"114",
				"115",
				"116",
				"117",
				"118",
				"119",
				"120",
				"121",
				"122",
				"123",
				"124",
				"125",
				"126",
				"127",
				"128",
				"129",
				"130",
				"131",
				"132",
				"133",
				"134",
				"135",
				"136",
				"137",
				"138",
				"139",
				"140",
				"141",
				"142",
				"143",
				"144",
				"145",
				"146",
				"147",
				"148",
				"149",
				"150",
				"151",
				"152",
				"153",
				"154",
				"155",
				"156",
				"157",
				"158",
				"159",
				"160",
				"161",
				"162",
				"163",
				"164",
				"165",
				"166",
				"167",
				"168",
				"169",
				"170",
				"171",
				"172",
				"173",
				"174",
				"175",
				"176",
				"177",
				"178",
				"179",
				"180",
				"181",
				"182",
				"183",
				"184",
				"185",
				"186",
				"187",
				"188",
				"189",
				"190",
				"191",
				"192",
				"193",
				"194",
				"195",
				"196",
				"197",
				"198",
				"199",
				"200",
				"201",
				"202",
				"203",
				"204",
				"205",
				"206",
				"207",
				"208",
				"209",
				"210",
				"211",
				"212",
				"213",
				"214",
				"215",
				"216",
				"217",
				"218",
				"219",
				"220",
				"221",
				"222",
				"223",
				"AssignOut",
				"Assign",
				"BinaryFunc",
				"UnaryFunc",
				"Identifier",
				"UDec1",
				"UDec2",
				"Blank",
				"BracketClose",
				"BracketOpen",
				"Call",
				"Comma",
				"LineComment",
				"NewLine",
				"Operator",
				"S_ALL",
				"DT",
				"Year",
				"Month",
				"Day",
				"Hour",
				"Minute",
				"Second",
				"Millisecond",
				"Date",
				"Tod",
				"LTod",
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
				"LDT",
				"DTL",
				"Nanosecond",
				"DEPTH",
				"UnknownToken"
			};
			// The base class sizes each match's group storage from capsize; with groups numbered 0
			// through 272 it must be 273, one more than the highest number.
			capsize = 273;
			// InitializeReferences runs once, after every field above is set; the TimeSpan
			// overload reaches it through this() rather than calling it again.
			InitializeReferences();
		}
		
		/// <summary>
		/// Does the same setup with a caller-chosen limit on how long one match may run. The
		/// parameterless constructor runs first, and its infinite timeout is then replaced.
		/// </summary>
		public GraphActionListRegex(System.TimeSpan timeout) : 
				this() {
			// ValidateMatchTimeout throws ArgumentOutOfRangeException for a zero or negative
			// timeout other than Regex.InfiniteMatchTimeout, and for one above the allowed
			// maximum, so a bad value fails here before any match is attempted. For example,
			// TimeSpan.FromSeconds(2) passes, and a match running longer than that raises
			// RegexMatchTimeoutException.
			Regex.ValidateMatchTimeout(timeout);
			internalMatchTimeout = timeout;
		}
	}
}
