/*
 * Reads image resource entries from an XML stream into a dictionary keyed by resource ID. It also
 * fills per-PLC lookup tables for library elements: version GUIDs per block type, element names
 * mapped to type GUIDs, and classic names, where conflicting type GUIDs are collapsed. Each Store
 * method walks the given PLC names and creates a PLC's inner dictionary or list the first time
 * that PLC is seen. Two static helpers parse a language element's attributes and a space-separated
 * list of name.version tokens.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	/// <summary>
	/// Realisiert die Verwaltungsinterfaces im Bausteinlogik Enterprise.
	/// </summary>  
	internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc
	{
		#region ILCSResourceManagerPrivate Mitglieder

		/// <summary>
		/// Liest dursätzliche ImageResource Informationen in die ImageResourceDictionary.
		/// </summary>      
		/// <param name="reader">Ein XmlReader.</param>
		public void Read_ImageResources(XmlReader reader)
		{
			if (reader == null)
				throw new System.ArgumentNullException("reader");

			// The reader is expected to start inside an ImageResources element. The loop stops
			// only when it reaches that element's end tag.
			while ((reader.NodeType != XmlNodeType.EndElement) || (reader.Name != "ImageResources"))
			{
				// Each ImageResource start tag begins a new entry. Any other node is skipped with
				// a single Read, so the outer loop keeps advancing.
				if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "ImageResource"))
				{
					LCSImageResource img = new LCSImageResource();
					// Consumes the children of one ImageResource up to its end tag. Every branch
					// calls Read, so each pass moves the reader forward.
					while ((reader.NodeType != XmlNodeType.EndElement) || (reader.Name != "ImageResource"))
					{
						switch (reader.Name)
						{
							case "ImageResource":
								{
									img.ImageResourceID = reader.GetAttribute("Resource");
									// The comparison is exact and case-sensitive. A later entry
									// marked as default overwrites an earlier one, and the default
									// ID is recorded even if the entry is then dropped by the
									// completeness check below.
									if ("true" == reader.GetAttribute("DefaultResource"))
									{
										m_DefaultResourceID = img.ImageResourceID;
									}
									reader.Read();                                    
								}
								break;
							case "SmallImageListResource":
								{
									img.SmallImageListAssemblyName = reader.GetAttribute("Assembly");
									img.SmallImageListResourceName = reader.GetAttribute("ResourceName");                                    
									reader.Read();                                    
								}
								break;
							case "BigImageListResource":
								{
									img.BigImageListAssemblyName = reader.GetAttribute("Assembly");
									img.BigImageListResourceName = reader.GetAttribute("ResourceName");                                    
									reader.Read();
								}
								break;
							default:
								reader.Read();
								break;
						}
					}

					// Only entries with all five values are stored. An entry missing any attribute
					// is discarded without an error.
					if ((img.ImageResourceID != null) && (img.SmallImageListAssemblyName != null) && (img.SmallImageListResourceName != null) &&  (img.BigImageListAssemblyName != null) && (img.BigImageListResourceName != null))
					{
						m_ImageResourceDict.Add(img.ImageResourceID, img);
					}                  
				}
                else
				{
					reader.Read();
                }
			}                       
		}

		#endregion

		   #region private

		/// <summary>
		/// For each PLC, adds the element's version GUID to the list for its block type, skipping
		/// GUIDs already present. The list is created on the first occurrence of that block type.
		/// </summary>
		private void StoreVersionGuidForBlocktypeAndPlc(string[] plcArray, BlockClass blockType, InternalElementNode internalElementNodeElement)
		{
			foreach (string plcName in plcArray)
			{
				PEDictionary<BlockClass, List<Guid>> typeGuidList = GetPlcInfo(plcName).BlockTypeHtVersionGuidListHt;

				List<Guid> versionGuidList;

				if (typeGuidList.TryGetValue(blockType, out versionGuidList))
				{
					if (!versionGuidList.Contains((Guid)internalElementNodeElement.VersionGuid))
						versionGuidList.Add((Guid)internalElementNodeElement.VersionGuid);
				}
				// Block-Typ noch nicht angelegt
				else
				{
					versionGuidList = new List<Guid>(new Guid[] { (Guid)internalElementNodeElement.VersionGuid });
					typeGuidList.Add(blockType, versionGuidList);
				}
			}
		}

		/// <summary>
		/// For each PLC, maps the element name to its type GUID. Registering the same name again
		/// with the same type GUID is accepted, but a different type GUID throws a
		/// BlockLogicException naming both GUIDs.
		/// </summary>
		private void StoreElementName(string[] plcArray, string name, InternalElementNode internalElementNodeElement, IDictionary<string, IDictionary<string, Guid>> plcNameHtTypeGuidHt)
		{
			foreach (string plcName in plcArray)
			{
				IDictionary<string, Guid> plcNamespaceListHt;

				if (plcNameHtTypeGuidHt.TryGetValue(plcName, out plcNamespaceListHt))
				{
					Guid tempTypeGuid;
					if (plcNamespaceListHt.TryGetValue(name, out tempTypeGuid))
					{
						if (tempTypeGuid != internalElementNodeElement.TypeGuid)
							throw new BlockLogicException("The Name '" + name +
								"' is used on PLC '" + plcName + "'" +
								" by two differnt library elements with Type-Guid: " + tempTypeGuid +
								" and Type-Guid: " + internalElementNodeElement.TypeGuid);
					}
					else
					{
						plcNamespaceListHt.Add(name, internalElementNodeElement.TypeGuid);
					}
				}
				// PLC noch nicht angelegt
				else
				{
					plcNameHtTypeGuidHt.Add(plcName, new PEDictionary<string, Guid>());
					plcNameHtTypeGuidHt[plcName].Add(name, internalElementNodeElement.TypeGuid);
				}

				// Elements whose Type equals "F", ignoring case, are also registered in
				// m_PlcDefaultNsNameHtTypeGuidHt under the upper-case string form of their own
				// type GUID. Repeats of that key are ignored.
				if ("F" == internalElementNodeElement.Type.ToUpperInvariant())
				{
					string defaultNsName = internalElementNodeElement.TypeGuid.ToString().ToUpperInvariant();

					if (m_PlcDefaultNsNameHtTypeGuidHt.TryGetValue(plcName, out plcNamespaceListHt))
					{
						if (!plcNamespaceListHt.ContainsKey(defaultNsName))
							plcNamespaceListHt.Add(defaultNsName, internalElementNodeElement.TypeGuid);
					}
					else
					{
						m_PlcDefaultNsNameHtTypeGuidHt.Add(plcName, new PEDictionary<string, Guid>());
						m_PlcDefaultNsNameHtTypeGuidHt[plcName].Add(defaultNsName, internalElementNodeElement.TypeGuid);
					}
				}
			}
		}

		/// <summary>
		/// Unlike StoreElementName, a name conflict does not throw. Instead the name is remapped to
		/// Guid.Empty to mark it as ambiguous. In library scope, the clashing GUIDs are also
		/// collected per PLC and name. Example: "X" with G1, then "X" with G2, gives the list [G1,
		/// G2] and X mapped to Empty. A third "X" with G3 compares against Empty and appends G3. A
		/// later "X" with G1 adds nothing, because G1 is already in the list.
		/// </summary>
		private void StoreElementClassicName(string[] plcArray, string name, InternalElementNode internalElementNodeElement, IDictionary<string, IDictionary<string, Guid>> plcNameHtTypeGuidHt, IDictionary<string, IDictionary<string, List<Guid>>> plcDuplicateNameHtTypeGuidListHt)
		{
			foreach (string plcName in plcArray)
			{
				IDictionary<string, Guid> plcClassicNamespaceListHt;
				if (plcNameHtTypeGuidHt.TryGetValue(plcName, out plcClassicNamespaceListHt))
				{
					Guid tempTypeGuid;
					if (plcClassicNamespaceListHt.TryGetValue(name, out tempTypeGuid))
					{
						if (!((Guid)internalElementNodeElement.TypeGuid).Equals(tempTypeGuid))
						{
							if (IsLibraryScope)
							{
								IDictionary<string, List<Guid>> plcNameHt;
								if (plcDuplicateNameHtTypeGuidListHt.TryGetValue(plcName, out plcNameHt))
								{
									List<Guid> tempList;
									if (plcNameHt.TryGetValue(name, out tempList))
									{
										if (!tempList.Contains(internalElementNodeElement.TypeGuid))
											tempList.Add(internalElementNodeElement.TypeGuid);
									}
									else
									{
										// The first conflict for a name seeds the list with the
										// previously stored GUID and the new one. At that point
										// tempTypeGuid is still the real earlier GUID, not Empty.
										plcNameHt.Add(name, new List<Guid>());
										plcNameHt[name].Add(tempTypeGuid);
										plcNameHt[name].Add(internalElementNodeElement.TypeGuid);
									}
								}
								else
								{
									plcDuplicateNameHtTypeGuidListHt.Add(plcName, new PEDictionary<string, List<Guid>>());
									plcDuplicateNameHtTypeGuidListHt[plcName].Add(name, new List<Guid>());
									plcDuplicateNameHtTypeGuidListHt[plcName][name].Add(tempTypeGuid);
									plcDuplicateNameHtTypeGuidListHt[plcName][name].Add(internalElementNodeElement.TypeGuid);
								}
							}
							// Remove followed by Add replaces the stored value with Guid.Empty, so
							// later lookups see the name as ambiguous.
							plcClassicNamespaceListHt.Remove(name);
							plcClassicNamespaceListHt.Add(name, Guid.Empty);
						}
					}
					else
					{
						plcClassicNamespaceListHt.Add(name, internalElementNodeElement.TypeGuid);
					}

				}
				// PLC noch nicht angelegt
				else
				{
					plcNameHtTypeGuidHt.Add(plcName, new PEDictionary<string, Guid>());
					plcNameHtTypeGuidHt[plcName].Add(name, internalElementNodeElement.TypeGuid);
				}
			}
		}

		/// <summary>
		/// The Name attribute holds one or more languages separated by spaces. Only the first
		/// language creates the node, which carries the HelpID, tooltip and description. Each later
		/// language is appended to EqualLangs, and every language key maps to the same node object.
		/// Example: "de en" gives a node with EqualLangs ["en"], stored under both "de" and "en".
		/// </summary>
		private static InternalElementLangSpezifica Read_Element_Language(XmlReader reader, InternalElementPLCSpezifica plcSpecificaHt)
		{
			string langString = reader.GetAttribute("Name");
			langString = langString.Trim();
			// The split is on single spaces, so consecutive spaces produce empty entries, which
			// are registered like any other language.
			string[] langArray = langString.Split(new char[] { ' ' });

			InternalElementLangSpezifica langNode = null;

			if (plcSpecificaHt.LangSpezificaHt == null)
			{
				plcSpecificaHt.LangSpezificaHt = new PEDictionary<string, InternalElementLangSpezifica>();
			}

			foreach (string tempLang in langArray)
			{
				if (langNode != null)
				{
					if (langNode.EqualLangs == null)
					{
						langNode.EqualLangs = new List<string>();
					}
					langNode.EqualLangs.Add(tempLang);
				}
				else
				{
					langNode = new InternalElementLangSpezifica();
					string helpId = reader.GetAttribute("HelpID");
					// A missing or empty HelpID yields -1. A non-numeric value makes int.Parse
					// throw a FormatException.
					langNode.HelpId = !string.IsNullOrEmpty(helpId) ? int.Parse(helpId) : -1;
					langNode.ToolTipResId = reader.GetAttribute("ToolTipResID");
					langNode.Description = reader.GetAttribute("DescriptionResID");
				}
				plcSpecificaHt.LangSpezificaHt.Add(tempLang, langNode);
			}
			return langNode;
		}

		// Einlesen der SystemlibrarySfx String für ein Element
		private static Dictionary<string, string> Read_Element_NeededSfx(string neededSfxString)
		{
			// Each token is either "name.version" or a bare name. Example: "A.3 B" gives {A: "3",
			// B: "0"}. Only the part after the first dot is kept, so "A.3.1" also yields "3". A
			// repeated name makes Dictionary.Add throw an ArgumentException.
			List<string> neededSfxList;

			Dictionary<string, string> dictNeededSfxElement = new Dictionary<string, string>();
			// Without a space the whole string is treated as a single token.
			if (neededSfxString.Contains(" "))
			{
				neededSfxList = new List<string>(neededSfxString.Split(new char[] { ' ' }));
			}
			else
			{
				neededSfxList = new List<string>();
				neededSfxList.Add(neededSfxString);
			}
			foreach (string neededSfx in neededSfxList)
			{
				if (neededSfx.Contains("."))
				{
					string[] sfxMinversion = neededSfx.Split(new char[] { '.' });
					dictNeededSfxElement.Add(sfxMinversion[0].Trim(), sfxMinversion[1].Trim());
				}
				else
				{
					dictNeededSfxElement.Add(neededSfx.Trim(), "0");
				}
			}
			return dictNeededSfxElement;
		}
		#endregion
	}
}
