/*
 * Recognizes an operation code made of an optional event prefix, an operation keyword and an
 * optional trailing C interlock, case-insensitively, and exposes the pieces as the named groups
 * Event, Operation and Interlock. The constructor fixes the pattern, options and group tables, and
 * matching is handed to a runner that the factory creates.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;

    internal class InternationalGraphOperationPartFactory62 : RegexRunnerFactory
    {
        /// <summary>
        /// The Regex base calls this whenever it needs a runner, and each call returns a new
        /// instance.
        /// </summary>
        protected override RegexRunner CreateInstance() => new InternationalGraphOperationPartRunner62();
    }

    public class InternationalGraphOperationPart : Regex
    {
        public InternationalGraphOperationPart() 
        {
            // Every alternative is anchored at both ends, so the whole input must be one code; for
            // example "S1NC" yields Event S1, Operation N and Interlock C.
            this.pattern = "(^(?<Operation>N|S|R)(?<Interlock>C)?$)|(^(?<Event>S1|V1|A1|R1)(?<Operation>N|S|R)(?<Interlock>C)?$)|(^(?<Event>S0|V0|L0|L1)(?<Operation>N|S|R)$)|^(?<Operation>D|L)(?<Interlock>C)?$|(^(?<Operation>CALL)(?<Interlock>C)?$)|(^(?<Event>S1|V1|A1|R1)(?<Operation>CALL)(?<Interlock>C)?$)|(^(?<Event>S0|V0|L0|L1)(?<Operation>CALL)$)|(^(?<Event>S1|V1|A1|R1) (?<Operation>ON|OFF)(?<Interlock>C)?$)|(^(?<Event>S0|V0|L0|L1)(?<Operation>ON|OFF)$)|^(?<Event>S1|S0|V1|V0|L1|L0|A1|R1)(?<Operation>CS|CU|CD|CR)(?<Interlock>C)?$|^(?<Event>S1|S0|V1|V0|L1|L0|A1|R1)(?<Operation>TL|TD|TR)(?<Interlock>C)?$|^(?<Event>S1|S0|V1|V0|L1|L0|A1|R1)?(?<Operation>N)(?<Interlock>C)?$";
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
            this.internalMatchTimeout = Regex.InfiniteMatchTimeout;
            this.factory = new InternationalGraphOperationPartFactory62();
            // Groups 1 to 8 are the unnamed parenthesized alternatives, while Operation, Interlock
            // and Event are numbered 9, 10 and 11.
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
            // This list is indexed by group number, so its order must agree with capnames; capsize
            // counts all 12 groups, including group 0.
            this.capslist = new string[] {
                "0",
                "1",
                "2",
                "3",
                "4",
                "5",
                "6",
                "7",
                "8",
                "Operation",
                "Interlock",
                "Event"
            };
            this.capsize = 12;
            // This runs last, after the pattern and group tables are set.
            InitializeReferences();
        }

        public InternationalGraphOperationPart(TimeSpan matchTimeout) : this() 
        {
            // This rejects zero, negative or too-long timeouts before replacing the infinite
            // default set by the parameterless constructor.
            Regex.ValidateMatchTimeout(matchTimeout);
            this.internalMatchTimeout = matchTimeout;
        }
    }
}
