    #pragma warning disable 1591

    namespace Siemens.Welrator.PlcLanguages
    {
        using System;
        using System.Text.RegularExpressions;
        using System.Resources;

        internal partial class GermanAbsOperandRunner23 : RegexRunner
        {
            /// <summary>
            /// Because the pattern starts with ^ and Multiline is not set, a match can only begin
            /// at runtextbeg. Any later start position is refused by moving runtextpos to
            /// runtextend and returning false, which ends the scan instead of trying each remaining
            /// position. At the start it returns true and leaves the position unchanged.
            /// </summary>
            protected override bool FindFirstChar()
            {
                if (runtextpos > runtextbeg)
                {
                    runtextpos = runtextend;
                    return false;
                }
                return true;
            }

            protected override void InitTrackCount()
            {
                // Sets the count the base runner uses to size its backtracking storage before a
                // match.
                runtrackcount = 478;
            }
        }

        internal class GermanAbsOperandFactory23 : RegexRunnerFactory
        {
            /// <summary>
            /// Returns a new runner on each call, so each runner keeps its own matching state;
            /// Regex reaches this through base.factory, which the constructor sets.
            /// </summary>
            protected override RegexRunner CreateInstance()
            {
                return new GermanAbsOperandRunner23();
            }
        }

        /// <summary>
        /// Callers use Match or IsMatch and read parts through Groups by name; Success is true only
        /// when the entire text is one operand.
        /// </summary>
        public class GermanAbsOperand : System.Text.RegularExpressions.Regex
        {
            public GermanAbsOperand()
            {
                // The pattern is anchored at both ends, so the whole input must be one operand.
                // Every number is \d(_?\d)*, which allows single underscores between digits: 1_000
                // matches, while _1, 1_ and 1__0 do not. Alternatives are tried in order. For DB
                // 5.DBX 3.2, the P#, L#, code-block and DB/DI-number branches fail, the last at
                // the dot, and the DBBlock branch captures DBBlock=DB, Num=5, DBBlockWidth=DBX,
                // Byte=3 and Bit=2. MW 10 fails the byte branch at W and matches the word branch
                // with GermanRangeWord=MW and Byte=10.
                base.pattern = @"^(?<AbsoluteOperand>(P\#(\s*(DB\s*(\d(_?\d)*)\s*\.)?\s*(E|A|M|DBX|DIX|L|P)?\s*(?<UDec1>(\d(_?\d)*))\.(?<UDec2>(\d(_?\d)*))|\#?([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*|\#?""([^""])*(""|$|\n))(\s+([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*\s+(\d(_?\d)*))?)|(L\#\s*(\d(_?\d)*)\s+([^!-/:-@\[-`\{-\´\¶-\¿0-9\s]|\$.|\$$|_([^!-/:-@\[-`\{-\¿\s]|\$.))(_?[^!-/:-@\[-`\{\´\¶-\¿\s]|_?\$.|_?\$$)*\^*\s+(\d(_?\d)*))|((?<CodeBlockAbs>%?(S?FC|S?FB|OB))\s*(?<Num>(\d(_?\d)*)))|((?<DBBlockAbs>%?(S?D(B|I)))\s*(?<Num>(\d(_?\d)*)))|((?<DBBlockAbs>%?(S?D(B|I)))\s*(?<Num>(\d(_?\d)*)))|((?<DBBlock>%?(DB))\s*(?<Num>(\d(_?\d)*))\s*\.\s*((?<DBBlockWidth>%?(DBX))\s*(?<Byte>(\d(_?\d)*))\.(?<Bit>(\d(_?\d)*))|(?<DBBlockWidth>%?(DB)[BWD])\s*(?<Byte>(\d(_?\d)*))))|((?<GermanRangeByte>%?([EAML]|PE|PA|DI|DB)B)\s*(?<Byte>(\d(_?\d)*)(:P)?))|((?<GermanRangeWord>%?([EAML]|PE|PA|DI|DB)W)\s*(?<Byte>(\d(_?\d)*)(:P)?))|((?<GermanRangeDWord>%?([EAML]|PE|PA|DI|DB)D)\s*(?<Byte>(\d(_?\d)*)(:P)?))|((?<GermanTimer>%?T)\s*(?<Byte>(\d(_?\d)*)))|((?<GermanCounter>%?Z)\s*(?<Byte>(\d(_?\d)*)))|((?<GermanRangeBit>%?([EAML]|DIX|DBX))\s*(?<Byte>(\d(_?\d)*))\.(?<Bit>(\d(_?\d)*)(:P)?)))$";
                // IgnoreCase lets db 5.dbx 3.2 or mw 10 take the same branches, and
                // CultureInvariant keeps that case folding independent of the current culture.
                base.roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
                // -10000 ticks is -1 ms, the value Regex treats as an infinite match timeout, so
                // matches from this constructor run without a time limit.
                base.internalMatchTimeout = System.TimeSpan.FromTicks(-10000);
                base.factory = new GermanAbsOperandFactory23();
                // capnames maps each group name to its group number; the Hashtable is looked up by
                // key, so the order of the Add calls has no effect. Unnamed groups keep their
                // numeric names 0 to 84, and the named groups take 85 to 100. A name used in
                // several alternatives, such as Num, Byte, Bit, DBBlockAbs or DBBlockWidth, has
                // one entry and one number, so Groups["Byte"] reads the same slot whichever branch
                // matched.
                base.capnames = new System.Collections.Hashtable();
                base.capnames.Add("51", 51);
                base.capnames.Add("1", 1);
                base.capnames.Add("UDec2", 87);
                base.capnames.Add("77", 77);
                base.capnames.Add("UDec1", 86);
                base.capnames.Add("82", 82);
                base.capnames.Add("GermanCounter", 99);
                base.capnames.Add("52", 52);
                base.capnames.Add("28", 28);
                base.capnames.Add("76", 76);
                base.capnames.Add("DBBlockWidth", 92);
                base.capnames.Add("67", 67);
                base.capnames.Add("81", 81);
                base.capnames.Add("73", 73);
                base.capnames.Add("57", 57);
                base.capnames.Add("53", 53);
                base.capnames.Add("83", 83);
                base.capnames.Add("8", 8);
                base.capnames.Add("9", 9);
                base.capnames.Add("DBBlock", 91);
                base.capnames.Add("33", 33);
                base.capnames.Add("13", 13);
                base.capnames.Add("2", 2);
                base.capnames.Add("3", 3);
                base.capnames.Add("43", 43);
                base.capnames.Add("37", 37);
                base.capnames.Add("6", 6);
                base.capnames.Add("17", 17);
                base.capnames.Add("4", 4);
                base.capnames.Add("5", 5);
                base.capnames.Add("47", 47);
                base.capnames.Add("29", 29);
                base.capnames.Add("39", 39);
                base.capnames.Add("19", 19);
                base.capnames.Add("69", 69);
                base.capnames.Add("GermanRangeBit", 100);
                base.capnames.Add("49", 49);
                base.capnames.Add("59", 59);
                base.capnames.Add("Bit", 94);
                base.capnames.Add("84", 84);
                base.capnames.Add("74", 74);
                base.capnames.Add("21", 21);
                base.capnames.Add("31", 31);
                base.capnames.Add("11", 11);
                base.capnames.Add("61", 61);
                base.capnames.Add("GermanRangeWord", 96);
                base.capnames.Add("41", 41);
                base.capnames.Add("35", 35);
                base.capnames.Add("15", 15);
                base.capnames.Add("65", 65);
                base.capnames.Add("75", 75);
                base.capnames.Add("45", 45);
                base.capnames.Add("55", 55);
                base.capnames.Add("0", 0);
                base.capnames.Add("CodeBlockAbs", 88);
                base.capnames.Add("GermanTimer", 98);
                base.capnames.Add("26", 26);
                base.capnames.Add("GermanRangeByte", 95);
                base.capnames.Add("71", 71);
                base.capnames.Add("23", 23);
                base.capnames.Add("Byte", 93);
                base.capnames.Add("27", 27);
                base.capnames.Add("38", 38);
                base.capnames.Add("63", 63);
                base.capnames.Add("18", 18);
                base.capnames.Add("68", 68);
                base.capnames.Add("78", 78);
                base.capnames.Add("48", 48);
                base.capnames.Add("58", 58);
                base.capnames.Add("50", 50);
                base.capnames.Add("Num", 89);
                base.capnames.Add("24", 24);
                base.capnames.Add("60", 60);
                base.capnames.Add("22", 22);
                base.capnames.Add("32", 32);
                base.capnames.Add("12", 12);
                base.capnames.Add("62", 62);
                base.capnames.Add("72", 72);
                base.capnames.Add("42", 42);
                base.capnames.Add("36", 36);
                base.capnames.Add("79", 79);
                base.capnames.Add("16", 16);
                base.capnames.Add("66", 66);
                base.capnames.Add("AbsoluteOperand", 85);
                base.capnames.Add("46", 46);
                base.capnames.Add("56", 56);
                base.capnames.Add("80", 80);
                base.capnames.Add("25", 25);
                base.capnames.Add("20", 20);
                base.capnames.Add("30", 30);
                base.capnames.Add("10", 10);
                base.capnames.Add("DBBlockAbs", 90);
                base.capnames.Add("70", 70);
                base.capnames.Add("40", 40);
                base.capnames.Add("34", 34);
                base.capnames.Add("14", 14);
                base.capnames.Add("64", 64);
                base.capnames.Add("GermanRangeDWord", 97);
                base.capnames.Add("44", 44);
                base.capnames.Add("54", 54);
                base.capnames.Add("7", 7);
                // capslist is the reverse table, indexed by group number: entry 89 is Num and
                // entry 93 is Byte, as in capnames. The two tables must agree entry for entry when
                // a group is added or renamed.
                base.capslist = new string[] {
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
                    "GermanRangeByte",
                    "GermanRangeWord",
                    "GermanRangeDWord",
                    "GermanTimer",
                    "GermanCounter",
                    "GermanRangeBit"};
                // Counts the groups numbered 0 to 100, one more than the highest number in
                // capnames.
                base.capsize = 101;
                // Called last, once the pattern, the options, the factory and both group tables
                // are set.
                InitializeReferences();
            }
            
            /// <summary>
            /// Runs the full parameterless setup first, then replaces its infinite timeout with the
            /// caller's. ValidateMatchTimeout throws ArgumentOutOfRangeException for zero, for
            /// negative values other than the infinite timeout, and for values above the Regex
            /// maximum, so an invalid timeout never reaches internalMatchTimeout.
            /// </summary>
            public GermanAbsOperand(System.TimeSpan matchTimeout) : this()
            {
                System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
                base.internalMatchTimeout = matchTimeout;
            }
        }
    }

    #pragma warning restore 1591
