/*
 * Describes one OB type read from XML: its names, valid block-number ranges, instance limits,
 * interface types with library numbers, attributes, event priority and buffer ranges, and PIP
 * ranges. The parser fills it through the Set and Add methods. At the closing tag, IsValid decides
 * whether the type is registered. GetLibraryNumber resolves an interface name, falling back on
 * ObInterfaceTypeDefault.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.SwTarget;
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class ObType : IOBTypeInternal, IOBType
	{
		public int MaximumInstances { get; set; }

		public int Cardinality { get; set; }

		/// <summary>
		/// An empty interface type resolves to the default, or to the first interface when no
		/// default is set. An unknown name also falls back to the default. If
		/// ObInterfaceTypeDefault itself names no listed interface, an InvalidDataException is thrown.
		/// </summary>
		public int GetLibraryNumber(string interfaceType)
		{
			if (string.IsNullOrEmpty(interfaceType))
			{
				if (string.IsNullOrEmpty(ObInterfaceTypeDefault))
				{
					if (OBInterfaceTypes.Count > 0)
					{
						return OBInterfaceTypes[0].librarynumber;
					}
					throw new InvalidDataException("No interface defined for OB " + DisplayName);
				}
				else
				{
					// The literal "default", given or substituted here, skips the name search
					// below and is redirected to ObInterfaceTypeDefault.
					interfaceType = "default";
				}
			}
			if (!interfaceType.Equals("default", StringComparison.OrdinalIgnoreCase))
			{
				foreach (OBInterfaceType obinterfaceType in OBInterfaceTypes)
				{
					if (obinterfaceType.typename.Equals(interfaceType, StringComparison.OrdinalIgnoreCase))
					{
						return obinterfaceType.librarynumber;
					}
				}
			}
			// Example: with interfaces A(1) and B(2) and default "B", asking for "C" finds no
			// match and recurses with "B", returning 2. Had the default been "C", that recursion
			// would match nothing, equal the default, and throw here.
			if (interfaceType.Equals(ObInterfaceTypeDefault, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException("No interface defined for OB " + DisplayName);
			}
			// With an empty default, this recursion takes the empty-name branch and returns the
			// first interface's number.
			return GetLibraryNumber(ObInterfaceTypeDefault);
		}

		public bool HasSwEventPriority
		{
			get
			{
				// The display name "Hardware interrupt" reports false whatever the stored flag
				// holds.
				return !("Hardware interrupt" == this.DisplayName) && this.m_HasSwEventPriority;
			}
			set
			{
				this.m_HasSwEventPriority = value;
			}
		}

		public bool HasEventBufferRange { get; set; }

		public bool PipSupported
		{
			get
			{
				return PipRanges.Count != 0;
			}
		}

		public bool PipReadOnly
		{
			get
			{
				// Read-only when no PIP range exists or the single range allows one value, for
				// example min 3 and max 3.
				return PipRanges.Count == 0 || (1 == PipRanges.Count && PipRanges[0].minimum == PipRanges[0].maximum);
			}
		}

		IReadOnlyList<MinMax> IOBTypeInternal.PipRanges
		{
			get
			{
				return PipRanges;
			}
		}

		public bool TryGetEventPrioritySpecificDefault(int blockNumber, out int value)
		{
			return EventPrioritySpecificDefault.TryGetValue(blockNumber, out value);
		}

		public bool IsValid
		{
			get
			{
				if (Cardinality == 0 || MaximumInstances == 0)
				{
					return false;
				}
				if (string.IsNullOrEmpty(TypeName) || string.IsNullOrEmpty(DisplayName) || string.IsNullOrEmpty(InstanceName))
				{
					return false;
				}
				if (Numbers.Count == 0)
				{
					return false;
				}
				return true;
			}
		}

		public bool IsValidNumber(int blockNumber)
		{
			foreach (MinMax minMax in Numbers)
			{
				// Both bounds are inclusive: block 5 is valid for a range of 1 to 5.
				if (minMax.minimum <= (long)blockNumber && (long)blockNumber <= minMax.maximum)
				{
					return true;
				}
			}
			return false;
		}

		public bool SetMaxInstances(string maxinstances)
		{
			int maximumInstances;
			if (!int.TryParse(maxinstances, out maximumInstances))
			{
				return false;
			}
			MaximumInstances = maximumInstances;
			// The parsed number is stored even when it is below 1. The false result only tells the
			// parser to stop reading this OB type.
			return MaximumInstances >= 1;
		}

		public bool SetAttribute(string attribute, string attributeValue)
		{
			string a;
			if ((a = attribute) != null)
			{
				if (a == "TypeName")
				{
					TypeName = attributeValue;
					return true;
				}
				if (a == "DisplayName")
				{
					DisplayName = attributeValue;
					// DisplayName also seeds InstanceName while that is empty, so an InstanceName
					// element read later still overrides it.
					if (string.IsNullOrEmpty(InstanceName))
					{
						InstanceName = attributeValue;
					}
					return true;
				}
				if (a == "InstanceName")
				{
					InstanceName = attributeValue;
					return true;
				}
				if (a == "Cardinality")
				{
					int cardinality;
					// A failed parse sets Cardinality to 0, which IsValid then rejects.
					bool result = int.TryParse(attributeValue, out cardinality);
					Cardinality = cardinality;
					return result;
				}
				if (a == "MaxInstRef")
				{
					MaxInstRefs.Add(attributeValue);
					return true;
				}
			}
			// Unknown or null attribute names are ignored and still report success.
			return true;
		}

		public bool AddOBRange(MinMax range)
		{
			// Reversed bounds are rejected, while equal bounds form a range of one number.
			if (range.minimum > range.maximum)
			{
				return false;
			}
			Numbers.Add(range);
			return true;
		}

		public bool AddOBMaxInstRef(string maxinstref)
		{
			MaxInstRefs.Add(maxinstref);
			return true;
		}

		public bool AddOBInterfaceType(OBInterfaceType obinterfacetype)
		{
			OBInterfaceTypes.Add(obinterfacetype);
			return true;
		}

		public bool AddOBAttribut(OBAttribute obattribute)
		{
			OBAttributes.Add(obattribute);
			return true;
		}

		public string TypeName { get; set; } = string.Empty;

		public string InstanceName { get; set; } = string.Empty;

		public string DisplayName { get; set; } = string.Empty;

		public List<OBInterfaceType> OBInterfaceTypes { get; } = new List<OBInterfaceType>();

		public List<OBAttribute> OBAttributes { get; } = new List<OBAttribute>();

		public List<MinMax> Numbers { get; } = new List<MinMax>();

		public List<string> MaxInstRefs { get; } = new List<string>();

		public List<ProgrammingLanguage> RestrictedOnLanguages { get; } = new List<ProgrammingLanguage>();

		/// <summary>
		/// Event ranges and defaults stay at -1 until the parser finds parsable values for them in
		/// the XML.
		/// </summary>
		public MinMax EventPriorityRange { get; set; } = new MinMax
		{
			minimum = -1L,
			maximum = -1L
		};

		public int EventPriorityDefault { get; set; } = -1;

		public MinMax EventBufferRange { get; set; } = new MinMax
		{
			minimum = -1L,
			maximum = -1L
		};

		public int EventBufferDefault { get; set; } = -1;

		public uint PipDefault { get; set; } = 65535U;

		public string ObInterfaceTypeDefault { get; set; } = string.Empty;

		public List<MinMax> PipRanges { get; } = new List<MinMax>();

		public IDictionary<int, int> EventPrioritySpecificDefault { get; } = new PEDictionary<int, int>();

		private bool m_HasSwEventPriority;
	}
}
