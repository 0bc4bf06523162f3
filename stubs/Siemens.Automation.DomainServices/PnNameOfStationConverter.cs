// Stands in for the host framework's Siemens.Automation.DomainServices.PnNameOfStationConverter: turns names
// into a PROFINET name of station (DNS-conformant labels: lower case letters, digits and hyphens, other
// characters encoded as IDN labels) and back, and tells when the result is too long.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Siemens.Automation.DomainServices
{
    public static class PnNameOfStationConverter
    {
        private const int s_MaxLabelLength = 63;
        private const int s_MaxNameLength = 240;
        private static readonly IdnMapping s_Idn = new IdnMapping();

        public enum DnsNameConvertStatus
        {
            OK = 0,
            NoError = 0,
            InvalidName,
            ConvertedNameTooLong,
            ConvertedPnNameTooLong,
            RelativeNamesMaximumLengthExceeded
        }

        /// <summary>
        /// The name of station of the parts given (e.g. a head module's, an interface's and an IO system's name),
        /// joined by dots; a label may start with a digit only when that is allowed.
        /// </summary>
        public static DnsNameConvertStatus EncodePnNameOfStation(string cpuOrHeadName, string interfaceName, string ioSystemName, out string output, bool allowLabelStartWithDigit = false)
        {
            output = string.Empty;
            string[] parts = new[] { cpuOrHeadName, interfaceName, ioSystemName }.Where(p => !string.IsNullOrEmpty(p)).ToArray();
            if (parts.Length == 0)
                return DnsNameConvertStatus.InvalidName;
            var labels = parts.SelectMany(p => p.Split('.')).Select(l => EncodeLabel(l, allowLabelStartWithDigit)).Where(l => l.Length > 0).ToArray();
            if (labels.Length == 0)
                return DnsNameConvertStatus.InvalidName;
            output = string.Join(".", labels);
            if (labels.Any(l => l.Length > s_MaxLabelLength))
                return DnsNameConvertStatus.ConvertedNameTooLong;
            if (output.Length > s_MaxNameLength)
                return DnsNameConvertStatus.ConvertedPnNameTooLong;
            return DnsNameConvertStatus.OK;
        }

        /// <summary>The name a name of station was made from (IDN labels decoded).</summary>
        public static DnsNameConvertStatus DecodePnNameOfStation(string pnNameOfStation, out string output)
        {
            output = string.Empty;
            if (string.IsNullOrEmpty(pnNameOfStation))
                return DnsNameConvertStatus.InvalidName;
            try
            {
                output = string.Join(".", pnNameOfStation.Split('.').Select(l => l.StartsWith("xn--", StringComparison.Ordinal) ? s_Idn.GetUnicode(l) : l));
                return DnsNameConvertStatus.OK;
            }
            catch (ArgumentException)
            {
                output = pnNameOfStation;
                return DnsNameConvertStatus.InvalidName;
            }
        }

        private static string EncodeLabel(string label, bool allowLabelStartWithDigit)
        {
            string lower = label.Trim().ToLowerInvariant();
            if (lower.Length == 0)
                return lower;
            bool plain = lower.All(c => (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-');
            if (!plain)
            {
                var kept = new StringBuilder();
                foreach (char c in lower)
                    kept.Append(char.IsLetterOrDigit(c) || c == '-' ? c : '-');
                lower = s_Idn.GetAscii(kept.ToString().Trim('-').Length == 0 ? "x" : kept.ToString().Trim('-'));
            }
            if (!allowLabelStartWithDigit && char.IsDigit(lower[0]))
                lower = "x" + lower;
            return lower;
        }
    }
}
