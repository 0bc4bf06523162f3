/*
 * Name helpers for the OPC UA export. Set lookups classify type names, quote helpers wrap, count
 * or strip double quotes, and prefix helpers prepend short kind markers to names.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	internal static class OpcUaStringExtension
	{
		#region Datatype comparer

		/// <summary>
		/// Lookups use the default string comparer, so they are case-sensitive: "hw_any" is not
		/// found.
		/// </summary>
		private static readonly HashSet<string> s_HWDataTypes = new HashSet<string> { 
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
			"DB_DYN"
			};

		public static readonly HashSet<string> s_WelratorSDTs = new HashSet<string>{
			// borrowed from the Welrator world, but I don't think they really can
			// occur in S7-1200
			// SDT, STRUCT, not UDT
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
			"IEC_UCOUNTER"
		};

		public static bool IsHWDataType(this string s)
		{
			return s_HWDataTypes.Contains(s);
		}

		public static bool IsBlockSDT(this string s)
		{
			return s_WelratorSDTs.Contains(s);
		}

		// check if StructureItems are part of a FB or SFB stored in DB memory which 
		// have the type name Block_FB or Block_SFB
		public static bool IsBlockFBorSFB(this string s)
		{
			return s == "Block_FB" ||
				s == "Block_SFB";
		}

		public static bool IsMultiFBorSFB(this string s)
		{
			return s == "Multi_FB" ||
				s == "Multi_SFB";
		}

		#endregion

		#region string format

		public static string GetQuotedString(this string s)
		{
			// The string is wrapped unless it both starts and ends with a quote: Motor becomes
			// "Motor", while "Motor" is returned as is.
			if (!s.StartsWith("\"") || !s.EndsWith("\""))
			{
				return "\"" + s + "\"";
			}

			return s;
		}

		public static bool ContainsMoreTwoQuotes(this string s)
		{
			// Every double quote is counted: "DB"."x" holds four and gives true, while "DB" holds
			// two and gives false.
			int quoteCount = 0;
			foreach (char c in s.ToCharArray())
			{
				if (c == '"')
				{
					quoteCount++;
				}
			}
			return quoteCount > 2;
		}

		public static string RemoveQuotes(this string s) 
		{
			// Every double quote is removed, inner ones included, so "DB"."x" becomes DB.x.
			return s.Replace("\"", "");
		}
		#endregion

		#region Prefixe

		/// <summary>
		/// Motor becomes DT_Motor. The five prefixes differ, so one name gives a distinct string
		/// for each kind.
		/// </summary>
		public static string WithDataTypePrefix(this string s)
		{
			return AddPrefix(s, "DT_");
		}

		public static string WithVariableTypePrefix(this string s)
		{
			return AddPrefix(s, "VT_");
		}

		public static string WithVariablePrefix(this string s)
		{
			return AddPrefix(s, "V_");
		}

		public static string WithObjectPrefix(this string s)
		{
			return AddPrefix(s, "O_");
		}

		public static string WithObjectTypePrefix(this string s)
		{
			return AddPrefix(s, "OT_");
		}

		private static string AddPrefix(this string s, string prefix)
		{
			// A null string yields just the prefix, since string concatenation treats null as
			// empty.
			return prefix + s;
		}
		#endregion
	}
}
