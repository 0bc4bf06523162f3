using System;
using System.Text;
using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// Hashes strings with the forward CRC into 8-digit hex names.
    /// </summary>
    public static class HashCalculator
    {
        // ----------------------------------------------------------------------
        // the following are recommended prefixes in OPC-UA v1.05 but also used in OpcUa server
        public const string NamespacePrefix = "n";
        public const string NumericPrefix   = "i";
        public const string StringPrefix    = "s";
        public const string GuidPrefix      = "g";
        public const string OpaquePrefix    = "o";
        // ----------------------------------------------------------------------

        public static uint ComputeHash(string input)
        {
            // The input is hashed as UTF-8 bytes, and a null string throws.
            var hash = FOpcUaCrcCalculator.CRC32_Forward(Encoding.UTF8.GetBytes(input));
            return hash;
        }

        public static string HashToString(uint hash)
        {
            // The result always has 8 upper-case hex digits, e.g. 0x1A becomes "0000001A".
            return hash.ToString("X8");
        }

        public static string GetFourByteHexString(string input)
        {
            return HashToString(ComputeHash(input));
        }

        public static string GetNodeTypePrefix(NodeId.IdentifierType idType)
        {
            switch (idType)
            {
                case NodeId.IdentifierType.Numeric:
                    return NumericPrefix;
                case NodeId.IdentifierType.String:
                    return StringPrefix;
                case NodeId.IdentifierType.Guid:
                    return GuidPrefix;
                case NodeId.IdentifierType.Opaque:
                    return OpaquePrefix;
            }

            // Any identifier type not listed falls back to the numeric prefix.
            return NumericPrefix;
        }
    }
}
