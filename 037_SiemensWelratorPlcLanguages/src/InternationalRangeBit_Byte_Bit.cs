#pragma warning disable 1591
using System;
using System.Collections;
using System.Text.RegularExpressions;
namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Represents a regular expression that matches an international range bit address
    /// <para>Defined address classes: I Q M L</para>
    /// <para>Defined advanced I/O area addressing: DIX DBX</para>
    /// </summary>
    public class InternationalRangeBit_Byte_Bit : Regex
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalRangeBit_Byte_Bit" /> class.
        /// </summary>
        public InternationalRangeBit_Byte_Bit() :
            base(@"^(?<InternationalRangeBit>%?([IQML]|DIX|DBX))\s*(?<Byte>(\d(_?\d)*))\.(?<Bit>(\d(_?\d)*)(:P)?)$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant,
                global::System.Text.RegularExpressions.Regex.InfiniteMatchTimeout)
        {
            // The pattern must match the one passed to the base constructor, since it is what the
            // Pattern property and ToString report. Example: "%DBX 12_0.3:P" gives
            // InternationalRangeBit "%DBX", Byte "12_0" and Bit "3:P", so the bit group keeps any
            // peripheral suffix.
            pattern = @"^(?<InternationalRangeBit>%?([IQML]|DIX|DBX))\s*(?<Byte>(\d(_?\d)*))\.(?<Bit>(\d(_?\d)*)(:P)?)$";
            roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            // A negative tick count stands for an infinite timeout, matching the
            // InfiniteMatchTimeout passed to the base constructor.
            internalMatchTimeout = global::System.TimeSpan.FromTicks(-10000L);
            // Unnamed groups are numbered first and named groups after them, so Bit gets 9 even
            // though it follows Byte, which gets 8; these numbers must agree with capslist.
            capnames = new Hashtable();
            capnames.Add("1", 1);
            capnames.Add("6", 6);
            capnames.Add("Bit", 9);
            capnames.Add("InternationalRangeBit", 7);
            capnames.Add("5", 5);
            capnames.Add("Byte", 8);
            capnames.Add("4", 4);
            capnames.Add("2", 2);
            capnames.Add("3", 3);
            capnames.Add("0", 0);
            capslist = new string[] { "0", "1", "2", "3", "4", "5", "6", "InternationalRangeBit", "Byte", "Bit" };
            // Ten groups in all, counting group 0 for the whole match.
            capsize = 10;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalRangeBit_Byte_Bit" /> class.
        /// </summary>
        /// <param name="matchTimeout">The time-out interval.</param>
        public InternationalRangeBit_Byte_Bit(global::System.TimeSpan matchTimeout) :
            this()
        {
            // An invalid timeout throws here, before the field set by the parameterless
            // constructor is replaced.
            global::System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
#pragma warning restore 1591
