/*
 * Decides whether a whole string is one GRAPH operation token, such as an optional event prefix,
 * an operation and an optional interlock C, and exposes the parts through the named groups Event,
 * Operation and Interlock. The parameterless constructor fills the Regex base fields: the pattern,
 * the options, the timeout, a runner factory and the group tables. The timeout constructor runs it
 * first and then replaces only the timeout. Matching itself is done by runners that the factory
 * creates.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Text.RegularExpressions;

    public class GermanGraphOperationPart : Regex
    {
        /// <summary>
        ///     Initializes a new instance of the precompiled regular expression.
        /// </summary>
        public GermanGraphOperationPart()
        {
            // Every alternative is anchored at both ends, so only the whole token can match, and
            // which events may take C depends on the operation. For example, "S1NC" gives
            // Event=S1, Operation=N and Interlock=C, while "L0CALLC" fails because no L0 or CALL
            // alternative allows a trailing C.
            this.pattern = "(^(?<Operation>N|S|R)(?<Interlock>C)?$)|(^(?<Event>S1|V1|A1|R1)(?<Operation>N|S|R)(?<Interlock>C)?$)|(^(?<Event>S0|V0|L0|L1)(?<Operation>N|S|R)$)|^(?<Operation>D|L)(?<Interlock>C)?$|(^(?<Operation>CALL)(?<Interlock>C)?$)|(^(?<Event>S1|V1|A1|R1)(?<Operation>CALL)(?<Interlock>C)?$)|(^(?<Event>S0|V0|L0|L1)(?<Operation>CALL)$)|(^(?<Event>S1|V1|A1|R1)(?<Operation>ON|OFF)(?<Interlock>C)?$)|(^(?<Event>S0|V0|L0|L1)(?<Operation>ON|OFF)$)|^(?<Event>S1|S0|V1|V0|L1|L0|A1|R1)(?<Operation>CS|CU|CD|CR)(?<Interlock>C)?$|^(?<Event>S1|S0|V1|V0|L1|L0|A1|R1)(?<Operation>TL|TD|TR)(?<Interlock>C)?$|^(?<Event>S1|S0|V1|V0|L1|L0|A1|R1)?(?<Operation>N)(?<Interlock>C)?$";
            // With IgnoreCase and CultureInvariant, "s1nc" matches the same way as "S1NC",
            // whatever the current culture is.
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
            this.internalMatchTimeout = Regex.InfiniteMatchTimeout;
            this.factory = new GermanGraphOperationPartFactory61();
            // The eight unnamed parenthesised alternatives take numbers 1 to 8 and the named
            // groups follow them, so Operation is 9, Interlock is 10 and Event is 11. This table
            // and capslist must agree with each other.
            this.capnames = new Hashtable();
            this.capnames.Add("1", 1);
            this.capnames.Add("6", 6);
            this.capnames.Add("7", 7);
            this.capnames.Add("4", 4);
            this.capnames.Add("5", 5);
            this.capnames.Add("8", 8);
            this.capnames.Add("Event", 11);
            this.capnames.Add("Interlock", 10);
            this.capnames.Add("Operation", 9);
            this.capnames.Add("2", 2);
            this.capnames.Add("3", 3);
            this.capnames.Add("0", 0);
            this.capslist = new string[12];
            this.capslist[0] = "0";
            this.capslist[1] = "1";
            this.capslist[2] = "2";
            this.capslist[3] = "3";
            this.capslist[4] = "4";
            this.capslist[5] = "5";
            this.capslist[6] = "6";
            this.capslist[7] = "7";
            this.capslist[8] = "8";
            this.capslist[9] = "Operation";
            this.capslist[10] = "Interlock";
            this.capslist[11] = "Event";
            // This must equal the 12 group slots, which are the whole match 0 plus 11 groups.
            this.capsize = 12;
            this.InitializeReferences();
        }

        /// <summary>
        ///     Initializes a new instance of the precompiled regular expression with the specified match time-out.
        /// </summary>
        /// <param name="matchTimeout">
        ///     A time-out interval, or <see cref="F:System.Text.RegularExpressions.Regex.InfiniteMatchTimeout" /> to indicate that
        ///     the method should not time out.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="matchTimeout" />
        ///     is negative, zero, or greater than approximately 24 days.
        /// </exception>
        public GermanGraphOperationPart(TimeSpan matchTimeout)
            : this()
        {
            // This throws before the infinite default set by this() is replaced.
            Regex.ValidateMatchTimeout(matchTimeout);
            this.internalMatchTimeout = matchTimeout;
        }
    }
}
