using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Printing.Resources;
using Siemens.Welrator.Safety.Interface.FOM;

using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Ist eine Klasse, die die Laufzeitgruppen von einem ShortName erhält.
	//     Wird eine neue Laufzeitgruppe durch das Programm hinzugefügt, dann wird es sofort einen   //     ShortName davon generiert, aber die Wertigkeit des IDs der Laufzeitgruppe wächst nur.   //     Diese Klasse verwendet einen assoziierten Speicher, um den ShortName für verschiedene   //     Laufzeitgruppen zu erhalten.
	public class RuntimegroupAssociator
	{
		// Summary:
		//     Konstruktor
		public RuntimegroupAssociator()
		{
			m_DictionaryLongName = new Dictionary<ObjectId, string>();
			m_DictionaryRuntimegroupInfo = new Dictionary<ObjectId, IFRuntimegroup>();
			m_DictionaryShortName = new Dictionary<ObjectId, string>();
			m_ListRuntimegroups = new List<IFRuntimegroup>();
		}

		// Summary:
		//     Fügt der gegebenen assoziierte langer Name und die Laufzeitgruppe einen Finden ShortName   //     eine; wenn sich eine neue Gruppe und darauf einen neue ShortName-Namen generiert wird.
		//
		// Parameters:
		//   longName:
		//     Voll qualifizierter Name für die Laufzeitgruppe.
		//
		//   runtimegroupInfo:
		//     Die Laufzeitgruppe.
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird zurückgegeben, wenn ein Argument auf Null ist.
		public void AddAssociation(string longName, IFRuntimegroup runtimegroupInfo)
		{
			if (runtimegroupInfo == null)
			{
				throw new ArgumentNullException("runtimegroupInfo");
			}
			ObjectId id = runtimegroupInfo.Id;
			// Adding a group whose Id is already present does nothing, so the first long name
			// stays in place.
			if (!m_DictionaryRuntimegroupInfo.ContainsKey(id))
			{
				m_DictionaryRuntimegroupInfo.Add(id, runtimegroupInfo);
				// The short name is "RTG" followed by the numeric RuntimegroupID. For example, ID
				// 3 gives "RTG3".
				m_DictionaryShortName.Add(id, string.Format("RTG{0}", runtimegroupInfo.RuntimegroupID));
				m_DictionaryLongName.Add(id, longName);
				m_ListRuntimegroups.Add(runtimegroupInfo);
				// The list is sorted again after each insert, so ListRuntimegroupInfo is always in
				// ascending RuntimegroupID order.
				m_ListRuntimegroups.Sort(new RuntimegroupComparer<IFRuntimegroup>());
			}
		}

		// Summary:
		//     Erhalten Sie einen ShortName für den gegebenen langen Namen.
		//
		// Parameters:
		//   longName:
		//     Voll qualifizierter Name für die Laufzeitgruppe.
		//
		// Returns:
		//     Der ShortName der Laufzeitgruppe, wenn nicht gefunden dies gegebenem für den langen   //     Namen den Namen Leerzeichen gibt es.
		public string GetShortNameByLongName(string longName)
		{
			// This is a linear search with a case-sensitive match. If two groups share a long
			// name, the first one found in dictionary order wins.
			foreach (KeyValuePair<ObjectId, string> keyValuePair in m_DictionaryLongName)
			{
				if (keyValuePair.Value.Equals(longName))
				{
					return m_DictionaryShortName[keyValuePair.Key];
				}
			}
			// An unknown long name gives an empty string, which is different from the "--"
			// returned for an unknown group.
			return string.Empty;
		}

		// Summary:
		//     Erhalten Sie einen ShortName für die gegebene Laufzeitgruppe.
		//
		// Parameters:
		//   runtimegroupInfo:
		//     Die Laufzeitgruppe.
		//
		// Returns:
		//     Der ShortName der Laufzeitgruppe, falls keine gefunden wird, der zurückgegebene ShortName   //     ist "--".
		//
		// Exceptions:
		//   System.ArgumentNullException:
		//     Wird zurückgegeben, wenn ein Argument auf Null ist.
		public string GetShortNameByRuntimegroupInfo(IFRuntimegroup runtimegroupInfo)
		{
			if (runtimegroupInfo == null)
			{
				throw new ArgumentNullException("runtimegroupInfo");
			}
			foreach (KeyValuePair<ObjectId, IFRuntimegroup> keyValuePair in m_DictionaryRuntimegroupInfo)
			{
				if (keyValuePair.Key.Equals(runtimegroupInfo.Id))
				{
					return m_DictionaryShortName[keyValuePair.Key];
				}
			}
			// The "--" result matches the marker that the multi-line text cell writer leaves out.
			return "--";
		}

		// Summary:
		//     Erhält die Anzahl der Assoziation, die in diesem Objekt gespeichert sind.
		public int Count
		{
			get
			{
				return m_DictionaryRuntimegroupInfo.Count;
			}
		}

		// Summary:
		//     Ruft die Liste der Laufzeitgruppen ab.
		public List<IFRuntimegroup> ListRuntimegroupInfo
		{
			get
			{
				// This returns the live internal list, so changes made by the caller affect this
				// associator.
				return m_ListRuntimegroups;
			}
		}

		private readonly Dictionary<ObjectId, string> m_DictionaryLongName;

		private readonly Dictionary<ObjectId, IFRuntimegroup> m_DictionaryRuntimegroupInfo;

		private readonly Dictionary<ObjectId, string> m_DictionaryShortName;

		private readonly List<IFRuntimegroup> m_ListRuntimegroups;
	}
}
