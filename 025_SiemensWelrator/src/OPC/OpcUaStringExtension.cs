/*
 * Provides string helpers for the OPC UA export: checks of a type name against fixed sets of
 * system type names and block kinds, quote handling, and prefixes used to build node names. The
 * set lookups use the default case-sensitive comparer, so dtl does not match DTL.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.OPC
{
    internal static class OpcUaStringExtension
    {
        public readonly static HashSet<string> s_WelratorSDTs = new HashSet<string>()
    { 
        "Block_SDT",
        "DTL",
        "IEC_TIMER",
        "IEC_LTIMER",
        "IEC_COUNTER",
        "IEC_DCOUNTER",
        "IEC_LCOUNTER",
        "IEC_UDCOUNTER",
        "IEC_SCOUNTER",
        "IEC_USCOUNTER",
        "IEC_ULCOUNTER",
        "IEC_UCOUNTER",
        "ErrorStruct",
        "NREF",
        "CREF",
        "IP_V4",
        "IP_V6"
    };

        private readonly static HashSet<string> s_HWDataTypes = new HashSet<string>()
    { 
        "HW_ANY",
        "HW_DEVICE",
        "HW_DPMASTER",
        "HW_DPSLAVE",
        "HW_IO",
        "HW_IOSYSTEM",
        "HW_SUBMODULE",
        "HW_MODULE",
        "HW_INTERFACE",
        "HW_IEPORT",
        "HW_HSC",
        "HW_PWM",
        "HW_PTO",
        "AOM_IDENT",
        "EVENT_ANY",
        "EVENT_ATT",
        "EVENT_HWINT",
        "OB_ANY",
        "OB_DELAY",
        "OB_TOD",
        "OB_CYCLIC",
        "OB_ATT",
        "OB_PCYCLE",
        "OB_HWINT",
        "OB_DIAG",
        "OB_TIMEERROR",
        "OB_STARTUP",
        "CONN_ANY",
        "CONN_PRG",
        "CONN_OUC",
        "DB_ANY",
        "DB_WWW",
        "DB_DYN",
    };

        public static bool IsHWDataType(this string s)
        {
            return s_HWDataTypes.Contains(s);
        }

        public static bool IsBlockSDT(this string s)
        {
            return s_WelratorSDTs.Contains(s);
        }

        public static bool IsBlockFBorSFB(this string s)
        {
            return s == "Block_FB" || s == "Block_SFB" || s == "Block_FBT";
        }

        public static bool IsMultiFBorSFB(this string s)
        {
            return s == "Multi_FB" || s == "Multi_SFB" || s == "Multi_FBT";
        }

        /// <summary>
        /// A string already wrapped in quotes is returned unchanged, so abc becomes "abc" and stays
        /// that way on a second call; a string made of a single quote character also counts as
        /// wrapped, since it both starts and ends with one.
        /// </summary>
        public static string GetQuotedString(this string s)
        {
            return (s.StartsWith("\"") && s.EndsWith("\"")) ? s : ("\"" + s + "\"");
        }

        public static bool ContainsMoreTwoQuotes(this string s)
        {
            // Counts every quote character, not only the outer pair, so "a"b" has three and gives
            // true, while a normally quoted name gives false.
            int numberOfQuotes = 0;
            foreach (Char c in s.ToCharArray())
            {
                if (c == '\"')
                {
                    numberOfQuotes++;
                }
            }

            return (numberOfQuotes > 2);
        }

        public static string RemoveQuotes(this string s)
        {
            // Strips every quote, inner ones included.
            return s.Replace("\"", "");
        }

        /// <summary>
        /// Example: Motor becomes DT_Motor; the other With...Prefix methods differ only in the
        /// prefix string.
        /// </summary>
        public static string WithDataTypePrefix(this string s)
        {
            return AddPrefix(s, "DT" + "_");
        }

        public static string WithVariableTypePrefix(this string s)
        {
            return AddPrefix(s, "VT" + "_");
        }

        public static string WithVariablePrefix(this string s)
        {
            return AddPrefix(s, "V" + "_");
        }

        public static string WithObjectPrefix(this string s)
        {
            return AddPrefix(s, "O" + "_");
        }

        public static string WithObjectTypePrefix(this string s)
        {
            return AddPrefix(s, "OT" + "_");
        }

        public static string WithTypeEncodingPrefix(this string s)
        {
            return AddPrefix(s, "TE" + "_");
        }

        public static string WithTypeDescriptionPrefix(this string s)
        {
            return AddPrefix(s, "TD" + "_");
        }

        public static string WithMethodDeclarationPrefix(this string s)
        {
            return AddPrefix(s, "M" + "_");
        }

        /// <summary>
        /// Plain concatenation with no check for an existing prefix, so applying a prefix twice
        /// gives DT_DT_Motor.
        /// </summary>
        private static string AddPrefix(this string s, string prefix)
        {
            return prefix + s;
        }
    }
}
