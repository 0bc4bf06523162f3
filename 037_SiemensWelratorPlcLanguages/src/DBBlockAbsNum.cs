/*
 * Recognises an absolute data block identifier such as "%DB 12" or "SDI1_000" and splits it into a
 * block-type part and a number part. Matching is case-insensitive and culture-invariant, so "db5"
 * also matches.
 */
namespace Siemens.Welrator.PlcLanguages {
    /// <summary>
    /// This regular expression tries to parse a string literal denoting an absolute
    /// DB block identifier, either a plain DB or a plain FB instance DB.
    /// </summary>
    public class DBBlockAbsNum : System.Text.RegularExpressions.Regex {
        public DBBlockAbsNum() {
            // Digits may be separated by single underscores: "1_000" gives Num "1_000", while
            // "1__0" or a trailing "_" fails the whole match.
            pattern = "^(?<DBBlockAbs>%?(S?D(B|I)))\\s*(?<Num>(\\d(_?\\d)*))$";
            roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            // -10000 ticks is -1 ms, the value Regex treats as an infinite timeout.
            internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
            factory = new DBBlockAbsNumFactory22();

            // Unnamed groups take numbers 1–4 in order of their opening parentheses, so the named
            // groups become 5 and 6.
            capnames = new System.Collections.Hashtable();
            capnames.Add("1", 1);
            capnames.Add("3", 3);
            capnames.Add("DBBlockAbs", 5);
            capnames.Add("4", 4);
            capnames.Add("2", 2);
            capnames.Add("Num", 6);
            capnames.Add("0", 0);
            capslist = new string[7];
            capslist[0] = "0";
            capslist[1] = "1";
            capslist[2] = "2";
            capslist[3] = "3";
            capslist[4] = "4";
            capslist[5] = "DBBlockAbs";
            capslist[6] = "Num";
            capsize = 7;
            InitializeReferences();
        }
        public DBBlockAbsNum(System.TimeSpan matchTimeout) : this() {
            System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
            // Validation runs first, so an out-of-range timeout throws before the infinite default
            // from the other constructor is replaced.
            internalMatchTimeout = matchTimeout;
        }
    }
}
