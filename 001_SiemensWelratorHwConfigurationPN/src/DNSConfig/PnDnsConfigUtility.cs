using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig
{
    /// <summary>
    /// The DNS configuration of a CPU: how many DNS server addresses it takes ("PnDnsMaxAddressCount") and
    /// whether names are resolved through DNS ("PnDnsConfigNameResolve", held only by CPUs that support
    /// name-based addresses).
    /// </summary>
    internal static class PnDnsConfigUtility
    {
        private const string c_NameResolve = "PnDnsConfigNameResolve";
        private const int c_DefaultMaxAddressCount = 4;

        /// <summary>Whether the object resolves names by DNS: it holds the name-resolve attribute.</summary>
        public static bool IsNameBasedAddressForDnsSupported(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return false;
            }
            AttributeAccessCode code = new AttributeAccessCode();
            configObject.AttributeAccess.GetAnyAttribute(c_NameResolve, code, 0);
            return code.IsOkay;
        }

        /// <summary>The name-resolve setting (1: resolve names by DNS); 0 when the object has none.</summary>
        public static int GetDnsConfigNameResolve(IConfigBase configObject)
        {
            return configObject == null ? 0 : configObject.AttributeAccess.GetAnyAttribute(c_NameResolve, new AttributeAccessCode(), 0);
        }

        /// <summary>How many DNS server addresses the object takes.</summary>
        public static int GetMaxDnsAddressCount(IConfigBase configObject)
        {
            return configObject == null ? 0 : configObject.AttributeAccess.GetAnyAttribute("PnDnsMaxAddressCount", new AttributeAccessCode(), c_DefaultMaxAddressCount);
        }

        /// <summary>Whether the number is an IPv4 address (one that fits into four bytes and is not 0.0.0.0).</summary>
        public static bool IsValidIPAddress(long address)
        {
            return address > 0 && address <= uint.MaxValue;
        }

        /// <summary>Whether the text is a valid IPv4 address of four dotted decimal numbers 0..255.</summary>
        public static bool IsValidIPAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string[] parts = text.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            foreach (string part in parts)
            {
                if (part.Length == 0 || part.Length > 3 || !int.TryParse(part, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out int value) || value > 255)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
