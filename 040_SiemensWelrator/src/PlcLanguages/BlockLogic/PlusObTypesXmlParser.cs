/*
 * Builds an MddServiceOBTypes from an OB description XML stream. Parse requires an OBTypes root,
 * records each DefaultOBType pair and hands every OBType element to ReadObType. ReadObType walks
 * the child elements, stores simple ones from their text, and passes sections to helpers that
 * consume input up to their own end tag or attributes. An OBType is registered under its TypeName
 * only if IsValid holds at its end tag. A failing OBType ends the whole parse, which returns what
 * was registered so far; an unknown language name throws instead.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.SwTarget;
using System;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class PlusObTypesXmlParser
	{
		public MddServiceOBTypes Parse(Stream xmlStream)
		{
			m_MddServiceObTypes = new MddServiceOBTypes();
			// Ignoring comments and whitespace means the Text branch in ReadObType sees only real
			// element values, and each Read lands on a meaningful node.
			XmlReaderSettings xmlReaderSettings = SecureXmlReaderSettings.CreateXmlReaderSettings();
			xmlReaderSettings.IgnoreComments = true;
			xmlReaderSettings.IgnoreWhitespace = true;
			XmlReader xmlReader = XmlReader.Create(xmlStream, xmlReaderSettings);
			// MoveToContent skips the declaration and any leading nodes, so the root check below
			// looks at the first element.
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element && !(xmlReader.Name != "OBTypes"))
			{
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "DefaultOBTypes")
					{
						while (xmlReader.Read())
						{
							if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "DefaultOBType")
							{
								// This steps onto the first child. Each ReadInnerXml returns the
								// current element's content and moves past it, so the first child
								// gives the display name and the second the type name. Their
								// element names are not checked, only their order.
								xmlReader.Read();
								string displayName = xmlReader.ReadInnerXml();
								string typeName = xmlReader.ReadInnerXml();
								m_MddServiceObTypes.SetDefaultOb(displayName, typeName);
							}
							// The end of the DefaultOBTypes section ends this inner loop, so every
							// DefaultOBType entry inside it is read.
							if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "DefaultOBTypes")
							{
								break;
							}
						}
					}
					// A false result from ReadObType stops the outer loop, so OBType elements
					// after a failing one are not loaded.
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "OBType" && !ReadObType(xmlReader))
					{
						break;
					}
				}
				return m_MddServiceObTypes;
			}
			// The message carries the name of the element actually found at the root.
			throw new InvalidOperationException("OB description xml has unexpected format. Expected node is 'OBTypes' but it was '" + xmlReader.Name + "'");
		}

		private bool ReadObType(XmlReader xmlReader)
		{
			bool result = false;
			// obTypeValue remembers the last element name, so the Text node that follows is stored
			// under it through SetAttribute. It is cleared after use so that later text is not
			// applied again.
			string obTypeValue = string.Empty;
			ObType obType = new ObType();
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					obTypeValue = xmlReader.Name;
					bool continueReading = true;
					// Only the Numbers, MaxInstances, InterfaceTypes and Attributes sections can
					// stop this OB type. The event, PIP, specific-default and language readers
					// never do, and other element names just fall through to wait for their text.
					switch (obTypeValue)
					{
						case "Numbers":
							result = ReadRanges(xmlReader, obType);
							continueReading = result;
							break;
						// If the maxinst attribute is absent, continueReading stays true and parsing
						// continues with MaximumInstances still zero, which later fails IsValid.
						case "MaxInstances":
							if (!xmlReader.MoveToAttribute("maxinst"))
							{
								break;
							}
							result = obType.SetMaxInstances(xmlReader.Value);
							continueReading = result;
							break;
						case "InterfaceTypes":
							result = ReadInterfaceTypes(xmlReader, obType);
							continueReading = result;
							break;
						case "Attributes":
							result = ReadAttributes(xmlReader, obType);
							continueReading = result;
							break;
						case "EventPriorityRange":
							ReadEventPriorityRange(xmlReader, obType);
							break;
						case "EventBufferRange":
							ReadEventBufferRange(xmlReader, obType);
							break;
						case "PIP":
							ReadPip(xmlReader, obType);
							break;
						case "EventPrioritySpecificDefault":
							EventPrioritySpecificDefault(xmlReader, obType);
							break;
						case "RestrictedOnLanguages":
							ReadRestrictedOnLanguages(xmlReader, obType);
							break;
					}
					if (continueReading)
					{
						continue;
					}
					break;
				}
				else
				{
					if (xmlReader.NodeType == XmlNodeType.Text)
					{
						// Text that arrives with no pending element name is ignored.
						if (obTypeValue.Length != 0)
						{
							result = obType.SetAttribute(obTypeValue, xmlReader.Value);
							if (!result)
							{
								break;
							}
						}
						obTypeValue = string.Empty;
						continue;
					}
					if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "OBType")
					{
						// Results from earlier sections are overwritten here, so an OB type that
						// read every section but fails IsValid still returns false.
						result = obType.IsValid;
						if (result)
						{
							// A later OBType with the same TypeName replaces the earlier one
							// through the indexer setter.
							m_MddServiceObTypes[obType.TypeName] = obType;
						}
						break;
					}
					continue;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the outcome of the last AddOBRange call, or false when no Range was added, in
		/// which case ReadObType stops this OB type.
		/// </summary>
		private static bool ReadRanges(XmlReader xmlReader, ObType obType)
		{
			bool rangeAdded = false;
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (!(xmlReader.Name == "Range"))
					{
						continue;
					}
					MinMax minMax = default(MinMax);
					// An absent bound stays 0 instead of failing: a Range with only max="5"
					// becomes 0 to 5. Only a bound that is present but unparsable stops the
					// section.
					bool minInvalid = xmlReader.MoveToAttribute("min") && !long.TryParse(xmlReader.Value, out minMax.minimum);
					bool maxInvalid = xmlReader.MoveToAttribute("max") && !long.TryParse(xmlReader.Value, out minMax.maximum);
					if (minInvalid || maxInvalid)
					{
						break;
					}
					rangeAdded = obType.AddOBRange(minMax);
					if (rangeAdded)
					{
						continue;
					}
					break;
				}
				else
				{
					if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Numbers")
					{
						break;
					}
					continue;
				}
			}
			return rangeAdded;
		}

		private static void ReadEventPriorityRange(XmlReader xmlReader, ObType obType)
		{
			bool hasMin = false;
			bool hasMax = false;
			MinMax eventPriorityRange = default(MinMax);
			// The range is applied, and HasSwEventPriority switched on, only when both bounds
			// parse. The default is read on its own, so it can be set without a range.
			if (xmlReader.MoveToAttribute("min") && long.TryParse(xmlReader.Value, out eventPriorityRange.minimum))
			{
				hasMin = true;
			}
			if (xmlReader.MoveToAttribute("max") && long.TryParse(xmlReader.Value, out eventPriorityRange.maximum))
			{
				hasMax = true;
			}
			if (hasMin && hasMax)
			{
				obType.EventPriorityRange = eventPriorityRange;
				obType.HasSwEventPriority = true;
			}
			int eventPriorityDefault;
			if (xmlReader.MoveToAttribute("defaultValue") && int.TryParse(xmlReader.Value, out eventPriorityDefault))
			{
				obType.EventPriorityDefault = eventPriorityDefault;
			}
		}

		private static void ReadEventBufferRange(XmlReader xmlReader, ObType obType)
		{
			bool hasMin = false;
			bool hasMax = false;
			MinMax eventBufferRange = default(MinMax);
			// Same rule as for the priority range: both bounds must parse before EventBufferRange
			// and HasEventBufferRange are set, and the default is independent.
			if (xmlReader.MoveToAttribute("min") && long.TryParse(xmlReader.Value, out eventBufferRange.minimum))
			{
				hasMin = true;
			}
			if (xmlReader.MoveToAttribute("max") && long.TryParse(xmlReader.Value, out eventBufferRange.maximum))
			{
				hasMax = true;
			}
			if (hasMin && hasMax)
			{
				obType.EventBufferRange = eventBufferRange;
				obType.HasEventBufferRange = true;
			}
			int eventBufferDefault;
			if (xmlReader.MoveToAttribute("defaultValue") && int.TryParse(xmlReader.Value, out eventBufferDefault))
			{
				obType.EventBufferDefault = eventBufferDefault;
			}
		}

		/// <summary>
		/// Reads attributes on the PIP element and on each Range until the PIP end tag is reached.
		/// Ranges lacking either bound are skipped. An empty PIP element written as a self-closing
		/// tag has no end tag, so only its attributes are read.
		/// </summary>
		private static void ReadPip(XmlReader xmlReader, ObType obType)
		{
			uint pipDefault;
			if (xmlReader.MoveToAttribute("defaultValue") && uint.TryParse(xmlReader.Value, out pipDefault))
			{
				obType.PipDefault = pipDefault;
			}
			// MoveToElement leaves the attribute, so IsEmptyElement reports on the PIP element
			// itself.
			xmlReader.MoveToElement();
			if (xmlReader.IsEmptyElement)
			{
				return;
			}
			// The loop starts on the PIP element, whose name is not Range, and advances one node
			// per pass. Any attribute visited inside is left by the next Read.
			while (xmlReader.NodeType != XmlNodeType.EndElement || !(xmlReader.Name == "PIP"))
			{
				if (xmlReader.Name == "Range")
				{
					bool hasMin = false;
					bool hasMax = false;
					MinMax item = default(MinMax);
					if (xmlReader.MoveToAttribute("min") && long.TryParse(xmlReader.Value, out item.minimum))
					{
						hasMin = true;
					}
					if (xmlReader.MoveToAttribute("max") && long.TryParse(xmlReader.Value, out item.maximum))
					{
						hasMax = true;
					}
					if (hasMin && hasMax)
					{
						obType.PipRanges.Add(item);
					}
				}
				xmlReader.Read();
			}
		}

		private static void EventPrioritySpecificDefault(XmlReader xmlReader, ObType obType)
		{
			bool hasObNumber = false;
			bool hasDefaultValue = false;
			int obNumber = -1;
			int defaultValue = -1;
			// Both OBnumber and defaultValue must parse before a pair is added, keyed by OB number
			// so that TryGetEventPrioritySpecificDefault can find it.
			if (xmlReader.MoveToAttribute("OBnumber") && int.TryParse(xmlReader.Value, out obNumber))
			{
				hasObNumber = true;
			}
			if (xmlReader.MoveToAttribute("defaultValue") && int.TryParse(xmlReader.Value, out defaultValue))
			{
				hasDefaultValue = true;
			}
			if (hasObNumber && hasDefaultValue)
			{
				obType.EventPrioritySpecificDefault.Add(obNumber, defaultValue);
			}
		}

		private bool ReadInterfaceTypes(XmlReader xmlReader, ObType obType)
		{
			// defaultType is read from the InterfaceTypes element before the loop descends into
			// its Type children.
			if (xmlReader.MoveToAttribute("defaultType"))
			{
				obType.ObInterfaceTypeDefault = xmlReader.Value;
			}
			bool result = false;
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (!(xmlReader.Name == "Type"))
					{
						continue;
					}
					OBInterfaceType obinterfacetype = default(OBInterfaceType);
					if (xmlReader.MoveToAttribute("name"))
					{
						obinterfacetype.typename = xmlReader.Value;
					}
					// A missing librarynumber leaves 0. Only an unparsable value ends the section,
					// leaving result as set by the previous Type.
					if (xmlReader.MoveToAttribute("librarynumber") && !int.TryParse(xmlReader.Value, out obinterfacetype.librarynumber))
					{
						break;
					}
					string resourceId = string.Empty;
					string resourceType = string.Empty;
					if (xmlReader.MoveToAttribute("resourcetype"))
					{
						resourceType = xmlReader.Value;
					}
					if (xmlReader.MoveToAttribute("resourceid"))
					{
						resourceId = xmlReader.Value;
					}
					// A display name is built only when both resource attributes are present,
					// using this assembly's full name. Otherwise displayname keeps its default.
					if (!string.IsNullOrEmpty(resourceId) && !string.IsNullOrEmpty(resourceType))
					{
						obinterfacetype.displayname = new MultiLanguageString(resourceId, base.GetType().Assembly.FullName, resourceType);
					}
					result = obType.AddOBInterfaceType(obinterfacetype);
					if (result)
					{
						continue;
					}
					break;
				}
				else
				{
					if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "InterfaceTypes")
					{
						// A lone interface with no defaultType becomes the default: a single Type
						// named "X" sets ObInterfaceTypeDefault to "X". With two or more
						// interfaces and no defaultType, the default stays empty.
						if (obType.OBInterfaceTypes.Count != 1 || !string.IsNullOrEmpty(obType.ObInterfaceTypeDefault))
						{
							break;
						}
						obType.ObInterfaceTypeDefault = obType.OBInterfaceTypes[0].typename;
						break;
					}
					continue;
				}
			}
			// With no Type element, result stays false, and ReadObType stops this OB type.
			return result;
		}

		private static bool ReadAttributes(XmlReader xmlReader, ObType obType)
		{
			bool attributeAdded = false;
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (xmlReader.Name != "Attribute")
					{
						continue;
					}
					OBAttribute obattribute = default(OBAttribute);
					if (xmlReader.MoveToAttribute("name"))
					{
						obattribute.name = xmlReader.Value;
					}
					// min, max and default must parse when present, while absent ones stay 0 and
					// absent refs keep their default.
					if (xmlReader.MoveToAttribute("min") && !long.TryParse(xmlReader.Value, out obattribute.minmax.minimum))
					{
						break;
					}
					if (xmlReader.MoveToAttribute("minref"))
					{
						obattribute.minref = xmlReader.Value;
					}
					if (xmlReader.MoveToAttribute("max") && !long.TryParse(xmlReader.Value, out obattribute.minmax.maximum))
					{
						break;
					}
					if (xmlReader.MoveToAttribute("maxref"))
					{
						obattribute.maxref = xmlReader.Value;
					}
					if (xmlReader.MoveToAttribute("default") && !long.TryParse(xmlReader.Value, out obattribute.defaultvalue))
					{
						break;
					}
					if (xmlReader.MoveToAttribute("interval"))
					{
						decimal interval = default(decimal);
						if (!decimal.TryParse(xmlReader.Value, out interval))
						{
							break;
						}
						// interval is scaled by 1000 and truncated when cast to long: "0.0025"
						// becomes 2.5 and then 2. Parsing follows the current culture's number
						// format.
						interval *= 1000m;
						obattribute.interval = (long)interval;
					}
					attributeAdded = obType.AddOBAttribut(obattribute);
					if (attributeAdded)
					{
						continue;
					}
					break;
				}
				else
				{
					if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "Attributes")
					{
						break;
					}
					continue;
				}
			}
			// An Attributes section with no Attribute child returns false, which stops the OB
			// type.
			return attributeAdded;
		}

		private static void ReadRestrictedOnLanguages(XmlReader xmlReader, ObType obType)
		{
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (xmlReader.Name == "Language")
					{
						// This steps to the Language element's text. Its MultiLanguageString form
						// is matched to a ProgrammingLanguage name ignoring case, and
						// Enum.TryParse also accepts numeric strings. A mismatch throws out of
						// Parse.
						xmlReader.Read();
						if (xmlReader.NodeType == XmlNodeType.Text)
						{
							MultiLanguageString arg = new MultiLanguageString(xmlReader.Value);
							if (Enum.TryParse<ProgrammingLanguage>(arg.ToString(), true, out ProgrammingLanguage item))
							{
								obType.RestrictedOnLanguages.Add(item);
							}
							else
							{
								string message = string.Format("Error converting{0} to ProgrammingLanguage!", arg);
								throw new InvalidOperationException(message);
							}
						}
					}
				}
				else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "RestrictedOnLanguages")
				{
					break;
				}
			}
		}

		/// <summary>
		/// Replaced at the start of every Parse and filled by ReadObType, so each call returns a
		/// new collection.
		/// </summary>
		private MddServiceOBTypes m_MddServiceObTypes;
	}
}
