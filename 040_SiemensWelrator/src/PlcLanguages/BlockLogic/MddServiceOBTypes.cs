/*
 * Holds OB type descriptions keyed by type name, plus a map from display names to default type
 * names. The indexer first turns the aliases "Main", "Ipo" and "Servo" into full type names. It
 * then tries an exact key, then ever shorter dot-separated prefixes, and finally a display-name
 * match. Entries are filled through the internal indexer setter and SetDefaultOb.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.SwTarget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class MddServiceOBTypes : IMDDServiceOBTypes
	{
		public List<string> Typenames
		{
			get
			{
				// A new list is built on each call, so a caller can change it without touching the
				// stored keys.
				return new List<string>(m_ObTypes.Keys);
			}
		}

		public IOBType this[string typename]
		{
			get
			{
				// Example: "Servo" is looked up as "SMC.Servo.V1.0", while names other than these
				// three pass through unchanged.
				switch (typename)
				{
					case "Main":
						typename = "ProgramCycle";
						break;
					case "Ipo":
						typename = "SMC.Ipo.V1.0";
						break;
					case "Servo":
						typename = "SMC.Servo.V1.0";
						break;
					default:
						break;
				}
				IOBType obType = GetObType(typename);
				if (obType == null)
				{
					obType = GetOBTypeByDisplayName(typename);
				}
				return obType;
			}
			internal set
			{
				m_ObTypes[typename] = value;
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException when the OB type does not implement
		/// IOBTypeInternal.
		/// </summary>
		public int GetSystemLibrarynumber(IOBType requestType, string interfaceType)
		{
			if (requestType == null)
			{
				throw new ArgumentNullException("requestType");
			}
			return ((IOBTypeInternal)requestType).GetLibraryNumber(interfaceType);
		}

		private IOBType GetObType(string typename)
		{
			IOBType result;
			if (m_ObTypes.TryGetValue(typename, out result))
			{
				return result;
			}
			// Example: with no entry for "SMC.Ipo.V1.0", the keys tried are the full name again,
			// then "SMC.Ipo.V1", "SMC.Ipo" and "SMC". The first hit ends the loop.
			string[] typeNameParts = typename.Split(new char[] { '.' });
			for (int i = typeNameParts.Length; i > 0; i--)
			{
				string key = GetTypeName(i, typeNameParts);
				if (m_ObTypes.TryGetValue(key, out result))
				{
					break;
				}
			}
			return result;
		}

		private static string GetTypeName(int partCounts, string[] typeNameParts)
		{
			string typeName = string.Empty;
			for (int i = 0; i < partCounts; i++)
			{
				typeName += typeNameParts[i];
				if (i < partCounts - 1)
				{
					typeName += ".";
				}
			}
			return typeName;
		}

		public IEnumerable<string> DisplayNames
		{
			get
			{
				// Several types can share one display name, and Distinct lists it once.
				return (from c in m_ObTypes.Values
				select c.DisplayName).Distinct<string>();
			}
		}

		public IOBType GetOBTypeByDisplayName(string displayName)
		{
			string typeName;
			// A registered default wins, and its type name is then read straight from m_ObTypes.
			// Otherwise the first type whose display name matches, ignoring case, is returned, or
			// null if none matches.
			if (m_DefaultObTypes.TryGetValue(displayName, out typeName))
			{
				return m_ObTypes[typeName];
			}
			foreach (IOBType obType in m_ObTypes.Values)
			{
				if (string.Equals(obType.DisplayName, displayName, StringComparison.InvariantCultureIgnoreCase))
				{
					return obType;
				}
			}
			return null;
		}

		internal void SetDefaultOb(string displayName, string typeName)
		{
			m_DefaultObTypes[displayName] = typeName;
		}

		private readonly PEDictionary<string, IOBType> m_ObTypes = new PEDictionary<string, IOBType>();

		private readonly PEDictionary<string, string> m_DefaultObTypes = new PEDictionary<string, string>();
	}
}
