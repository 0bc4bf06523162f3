/*
 * Defines a case-insensitive regular expression that accepts one whole absolute operand. It tries,
 * in turn, a P# pointer, an L# form, a code block number, a data block number, a qualified DB.DBX
 * or DB.DBB/DBW/DBD access, a byte, word or double-word area access, a timer, a counter and a bit
 * address. The constructor sets the pattern, options and group tables that the Regex base reads,
 * and the factory supplies a runner that only tries a match from the start of the text. Because $
 * follows the whole alternation, a branch that stops short of the end is abandoned and the next
 * branch is tried.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Text.RegularExpressions;

    internal partial class InternationalAbsOperandRunner24 : RegexRunner {
        /// <summary>
        /// This follows the same anchoring rule as the leading ^ in the pattern: any start past the
        /// beginning ends the scan at once with no match.
        /// </summary>
        protected override bool FindFirstChar()
        {
            if (runtextpos > runtextbeg) {
                runtextpos = runtextend;
                return false;
            }

            return true;
        }

        protected override void InitTrackCount()
        {
            runtrackcount = 456;
        }
    }

    internal class InternationalAbsOperandFactory24 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() => new InternationalAbsOperandRunner24();
    }

    public class InternationalAbsOperand : Regex
    {
        public InternationalAbsOperand()
        {
            // Branch order settles overlaps through backtracking. "DB5" ends in DBBlockAbs, while
            // "DBB5" fails there at the second B and matches InternationalRangeByte. "DB1.DBX2.3"
            // fails DBBlockAbs at the dot and matches DBBlock with Num 1, Byte 2 and Bit 3.
            // "DBX1.0" falls through to InternationalRangeBit. In the P# branch, "P#DB1.DBX2.3"
            // sets UDec1 to 2 and UDec2 to 3. That branch also takes names and double-quoted
            // names, a quoted name may end at the end of the text or at a newline without its
            // closing quote, and an optional trailing name and number may follow any P# form.
            pattern = "^(?<AbsoluteOperand>(P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(I|Q|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))(\\s+([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)*))?)|(L\\#\\s*(\\d(_?\\d)*)\\s+([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)*))|((?<CodeBlockAbs>%?(S?FC|S?FB|OB))\\s*(?<Num>(\\d(_?\\d)*)))|((?<DBBlockAbs>%?(S?D(B|I)))\\s*(?<Num>(\\d(_?\\d)*)))|((?<DBBlock>%?(DB))\\s*(?<Num>(\\d(_?\\d)*))\\s*\\.\\s*((?<DBBlockWidth>%?(DBX))\\s*(?<Byte>(\\d(_?\\d)*))\\.(?<Bit>(\\d(_?\\d)*))|(?<DBBlockWidth>%?(DB)[BWD])\\s*(?<Byte>(\\d(_?\\d)*))))|((?<InternationalRangeByte>%?([IQML]|PI|PQ|DB|DI)B)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?))|((?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?))|((?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?))|((?<InternationalTimer>%?T)\\s*(?<Byte>(\\d(_?\\d)*)))|((?<InternationalCounter>%?C)\\s*(?<Byte>(\\d(_?\\d)*)))|((?<InternationalRangeBit>%?([IQML]|DIX|DBX))\\s*(?<Byte>(\\d(_?\\d)*))\\.(?<Bit>(\\d(_?\\d)*)(:P)?)))$";
            roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            // Minus 10000 ticks is minus one millisecond, the value of Regex.InfiniteMatchTimeout,
            // so the parameterless constructor sets no time limit.
            internalMatchTimeout = TimeSpan.FromTicks(-10000L);
            factory = new InternationalAbsOperandFactory24();
            // Each name used in more than one branch shares one number: Num is 84 in all three
            // block branches, Byte is 88 and Bit is 89 wherever they appear, and DBBlockWidth is
            // 87 in both DB forms, so a caller reads the same group whichever branch matched. The
            // :P suffix falls inside Byte only for the byte, word and double-word areas, and
            // inside Bit only for InternationalRangeBit.
            capnames = new Hashtable
            {
                { "51", 51 },
                { "UDec2", 82 },
                { "77", 77 },
                { "UDec1", 81 },
                { "5", 5 },
                { "52", 52 },
                { "28", 28 },
                { "76", 76 },
                { "DBBlockWidth", 87 },
                { "67", 67 },
                { "73", 73 },
                { "57", 57 },
                { "53", 53 },
                { "InternationalRangeBit", 95 },
                { "8", 8 },
                { "9", 9 },
                { "DBBlock", 86 },
                { "33", 33 },
                { "13", 13 },
                { "2", 2 },
                { "3", 3 },
                { "43", 43 },
                { "37", 37 },
                { "6", 6 },
                { "17", 17 },
                { "4", 4 },
                { "InternationalRangeWord", 91 },
                { "47", 47 },
                { "29", 29 },
                { "39", 39 },
                { "19", 19 },
                { "69", 69 },
                { "1", 1 },
                { "49", 49 },
                { "59", 59 },
                { "Bit", 89 },
                { "InternationalCounter", 94 },
                { "21", 21 },
                { "31", 31 },
                { "11", 11 },
                { "61", 61 },
                { "71", 71 },
                { "41", 41 },
                { "35", 35 },
                { "15", 15 },
                { "65", 65 },
                { "75", 75 },
                { "45", 45 },
                { "55", 55 },
                { "0", 0 },
                { "CodeBlockAbs", 83 },
                { "InternationalRangeDWord", 92 },
                { "26", 26 },
                { "23", 23 },
                { "InternationalRangeByte", 90 },
                { "Byte", 88 },
                { "27", 27 },
                { "38", 38 },
                { "63", 63 },
                { "18", 18 },
                { "68", 68 },
                { "78", 78 },
                { "48", 48 },
                { "58", 58 },
                { "50", 50 },
                { "Num", 84 },
                { "24", 24 },
                { "60", 60 },
                { "22", 22 },
                { "32", 32 },
                { "InternationalTimer", 93 },
                { "12", 12 },
                { "62", 62 },
                { "72", 72 },
                { "42", 42 },
                { "36", 36 },
                { "79", 79 },
                { "16", 16 },
                { "66", 66 },
                { "AbsoluteOperand", 80 },
                { "46", 46 },
                { "56", 56 },
                { "25", 25 },
                { "20", 20 },
                { "30", 30 },
                { "10", 10 },
                { "DBBlockAbs", 85 },
                { "70", 70 },
                { "40", 40 },
                { "34", 34 },
                { "14", 14 },
                { "64", 64 },
                { "74", 74 },
                { "44", 44 },
                { "54", 54 },
                { "7", 7 }
            };
            // An entry's index is its group number: 0 to 79 cover the whole match and the unnamed
            // groups, then the 16 names follow from 80 to 95 in the order they first appear in the
            // pattern.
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
                "AbsoluteOperand",
                "UDec1",
                "UDec2",
                "CodeBlockAbs",
                "Num",
                "DBBlockAbs",
                "DBBlock",
                "DBBlockWidth",
                "Byte",
                "Bit",
                "InternationalRangeByte",
                "InternationalRangeWord",
                "InternationalRangeDWord",
                "InternationalTimer",
                "InternationalCounter",
                "InternationalRangeBit"
            };
            // capsize counts all 96 groups, 0 through 95, in step with capslist and capnames.
            capsize = 96;
            InitializeReferences();
        }
        /// <summary>
        /// ValidateMatchTimeout throws for a value that is neither a positive span within the
        /// allowed maximum nor the infinite value, so an invalid argument never reaches the field.
        /// </summary>
        public InternationalAbsOperand(TimeSpan matchTimeout) : this()
        {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
