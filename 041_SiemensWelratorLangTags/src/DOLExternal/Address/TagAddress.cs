using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Address
{
    /// <summary>
    /// A tag address read from its logical form: an area (I input, Q output, M memory, T timer,
    /// C counter, with an optional %), for I, Q and M an access width (X bit, B byte, W word,
    /// D double word) and the byte address, with .bit for a bit access (e.g. %I0.1, %MW10), for
    /// T and C the number (e.g. %T5). Any other text gives an invalid address in the Undef area.
    /// </summary>
    internal sealed class TagAddress : ITagAddress
    {
        private static readonly Regex s_Address = new Regex(
            @"^%?(?:(?<area>[IQM])(?:(?<width>X?)(?<byte>\d+)\.(?<bit>[0-7])|(?<width>[BWD])(?<byte>\d+))|(?<area>[TC])(?<number>\d+))$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public TagAddress(string logicalAddress)
        {
            LogicalAddress = logicalAddress;
            Match match = s_Address.Match(logicalAddress ?? string.Empty);
            uint value;
            if (!match.Success || !uint.TryParse(match.Groups[match.Groups["number"].Success ? "number" : "byte"].Value, out value))
            {
                return;
            }
            switch (char.ToUpperInvariant(match.Groups["area"].Value[0]))
            {
                case 'I': Area = TagAddressArea.Input; break;
                case 'Q': Area = TagAddressArea.Output; break;
                case 'M': Area = TagAddressArea.Memory; break;
                case 'T': Area = TagAddressArea.Timer; break;
                default: Area = TagAddressArea.Counter; break;
            }
            if (match.Groups["number"].Success)
            {
                Number = value;
                SizeInBits = 16;
            }
            else
            {
                ByteAddress = value;
                BitOffset = match.Groups["bit"].Success ? uint.Parse(match.Groups["bit"].Value) : 0;
                string width = match.Groups["width"].Value.ToUpperInvariant();
                SizeInBits = width == "B" ? 8 : width == "W" ? 16 : width == "D" ? 32 : 1;
            }
            IsValid = true;
        }

        public TagAddressArea Area { get; }

        public uint BitOffset { get; }

        public uint ByteAddress { get; }

        public bool IsValid { get; }

        public string LogicalAddress { get; }

        public uint Number { get; }

        /// <summary>
        /// The width of the access in bits: 1, 8, 16 or 32; 16 for a timer or counter.
        /// </summary>
        internal int SizeInBits { get; }
    }
}
