#pragma warning disable 1591
using System;
using System.Collections;
using System.Text.RegularExpressions;
namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Represents a regular expression that matches a German range byte address
    /// <para>Defined peripheral areas PE, PA</para>
    /// <para>Defined address classes: E A M L</para>
    /// <para>Domain addresses: DI DB</para>
    /// </summary>
    public class GermanRangeByte_Byte : Regex
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GermanRangeByte_Byte" /> class.
        /// </summary>
        public GermanRangeByte_Byte() :
            base(@"^(?<GermanRangeByte>%?([EAML]|PE|PA|DI|DB)B)\s*(?<Byte>(\d(_?\d)*)(:P)?)$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant,
                global::System.Text.RegularExpressions.Regex.InfiniteMatchTimeout)
        {
            // The trailing B is part of the GermanRangeByte group, so "PEB 4:P" yields "PEB" and
            // Byte "4:P", which keeps the suffix.
            pattern = @"^(?<GermanRangeByte>%?([EAML]|PE|PA|DI|DB)B)\s*(?<Byte>(\d(_?\d)*)(:P)?)$";
            roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            internalMatchTimeout = global::System.TimeSpan.FromTicks(-10000L);
            // Group numbers must agree with capslist: unnamed groups 1 to 4 come before
            // GermanRangeByte at 5 and Byte at 6.
            capnames = new Hashtable();
            capnames.Add("1", 1);
            capnames.Add("4", 4);
            capnames.Add("GermanRangeByte", 5);
            capnames.Add("Byte", 6);
            capnames.Add("2", 2);
            capnames.Add("3", 3);
            capnames.Add("0", 0);
            capslist = new string[] { "0", "1", "2", "3", "4", "GermanRangeByte", "Byte" };
            // Seven groups, counting group 0.
            capsize = 7;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GermanRangeByte_Byte" /> class.
        /// </summary>
        /// <param name="matchTimeout">The time-out interval.</param>
        public GermanRangeByte_Byte(global::System.TimeSpan matchTimeout) :
            this()
        {
            // An invalid timeout throws before it replaces the infinite default.
            global::System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
#pragma warning restore 1591
