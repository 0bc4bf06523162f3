/*
 * Keeps the layout of a variable table and round-trips it through a CoreXmlBlob: width, visibility
 * and number per column, plus left column, sort column and order, expert mode and top line.
 * Constructors parse the blob. Getters fall back to VarTableLayoutDefinitions defaults for columns
 * not yet stored, and setters copy such defaults into the dictionary before changing them. Setters
 * then call the optional store callback so the owner can persist the change; TopLineNumber and
 * ExpertMode do so only when the value really changes. ReadVarTableLayoutOnCoreObjectChange
 * re-reads a blob and reports which column names were removed, added or altered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using System.Xml;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.VatService.Layout
{
	internal class VarTableLayout
	{
		private const string XmlNamespaceIECPL = "http://automation.example/2010/IECPL";
		/// <summary>
		/// Element and attribute names of the layout XML; the reader matches them by local name
		/// only, so they must stay in step with WriteVarTableLayoutToXML.
		/// </summary>
		public const string XmlVarTableLayout = "VarTableLayout";
		public const string XmlColumns = "Columns";
		public const string XmlColumnDescription = "ColumnDescription";
		public const string XmlVarColumn = "VarColumn";
		public const string XmlLeftColumn = "LeftColumn";
		public const string XmlSortColumn = "SortColumn";
		public const string XmlAttributeName = "Name";
		public const string XmlAttributeWidth = "Width";
		public const string XmlAttributeVisible = "Visible";
		public const string XmlAttributeColumnNumber = "ColumnNumber";
		public const string XmlAttributeSortOrder = "SortOrder";
		public const string XmlExpertMode = "ExpertMode";
		public const string XmlLines = "Lines";
		public const string XmlTopLine = "Topline";
		public const string XmlAttributeLineNumber = "LineNumber";
		private const string XmlAttributeVersion="Version";

		public const int DefaultWidth = 60;
		/// <summary>
		/// Starts at 0, so on a layout built with the parameterless constructor no requested number
		/// passes the setters' range checks until CreateColumnNumber has handed some out.
		/// </summary>
		private int m_NextFreeColumnNumber;
		/// <summary>
		/// Next number handed out by CreateColumnNumber; when columns are read from XML it is
		/// raised past the highest column number read.
		/// </summary>
		private int NextFreeColumnNumber
		{
			get { return m_NextFreeColumnNumber; } 
		}

		public int LeftColumnNumber
		{
			get
			{
				return this.m_LeftColumnNumber;
			}
			set
			{
				// Accepts only numbers already handed out or read from XML, that is below
				// NextFreeColumnNumber.
				if (0 <= value && value < this.m_NextFreeColumnNumber)
				{
					this.m_LeftColumnNumber = value;
				}
				else
				{
					throw new VatServiceException("Invalid value " + value + " for LeftColumnNumber. This ColumnNumber does not exit. The valid intervall is [ 0; " + this.m_NextFreeColumnNumber + " ].");
				}
				// Stores even when the value is unchanged, unlike TopLineNumber and ExpertMode.
				StoreVarTableLayout();
			}
		}

		public int TopLineNumber
		{
			get
			{
				return this.m_TopLineNumber;
			}
			set
			{
				// No range check: any value, negatives included, is kept and later written to the
				// Topline element; the store callback runs only on a real change.
				if (value != this.m_TopLineNumber)
				{
					this.m_TopLineNumber = value;
					StoreVarTableLayout();
				}
			}
		}
		private int m_TopLineNumber;

		internal bool ExpertMode
		{
			get
			{
				return m_ExpertMode;
			}
			set
			{
				if (value != this.m_ExpertMode)
				{
					m_ExpertMode = value;
					StoreVarTableLayout();
				}
			}
		}
		/// <summary>
		/// Holds only columns read from XML or touched by a setter; every other supported column is
		/// answered from the static defaults.
		/// </summary>
		private Dictionary<string, VarTableColumnSettings> m_VarTableLayout = new Dictionary<string, VarTableColumnSettings>();
		/// <summary>
		/// Stays -1 until a LeftColumn or VarColumn element or the setter supplies a value, and is
		/// written out as is.
		/// </summary>
		private int m_LeftColumnNumber = -1;
		/// <summary>
		/// The initial sort state is column "none" with order "None", the enum name that
		/// GetSortOrder checks for.
		/// </summary>
		private string m_SortColumn = "none";
		private string m_SortOrder = VarTableLayout.VarTableSortOrder.None.ToString();
		private bool m_ExpertMode;
		/// <summary>
		/// Null for the parameterless and version constructors, which makes every
		/// StoreVarTableLayout call a no-op.
		/// </summary>
		private System.Action m_StoreLayout;
		private string m_Version;

		public VarTableLayout()
		{
		}

		/// <summary>
		/// Registers the callback before reading; reading assigns fields directly and never
		/// triggers it.
		/// </summary>
		public VarTableLayout(CoreXmlBlob xmlBlob, Action storeLayout = null)
		{
			this.m_StoreLayout = storeLayout;
			ReadVarTableLayout(xmlBlob);
		}

		/// <summary>
		/// Sets the version first. A non-empty blob then replaces it with the verified Version
		/// attribute, while an empty blob keeps the given one.
		/// </summary>
		public VarTableLayout(CoreXmlBlob xmlBlob, StorageVersion version)
		{
			this.m_StoreLayout = null;
			this.m_Version = version.ToString();
			ReadVarTableLayout(xmlBlob);
		}

		/// <summary>
		/// True once at least one column setting has been read or set.
		/// </summary>
		public bool ContainsAlreadyColumnSettings()
		{
			if (this.m_VarTableLayout == null || this.m_VarTableLayout.Count == 0)
			{
				return false;
			} 
			return true;
		}

		/// <summary>
		/// Returns 0 whenever no column is stored yet, before the name is checked at all. Otherwise
		/// it returns the stored width, then the default width, and throws VatServiceException for
		/// names that are neither stored nor defined. Example: an empty layout asked for "Bogus"
		/// gives 0, but with one stored column the same call throws.
		/// </summary>
		public int GetColumnWidth(string name)
		{
			// An empty string is rejected with ArgumentNullException just like null.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			if (this.m_VarTableLayout.Count == 0)
			{
				return 0;
			}

			if (this.m_VarTableLayout.ContainsKey(name))
			{
				return this.m_VarTableLayout[name].Width;
			}
			
			VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
			
			if (defaults != null)
			{
				return defaults.Width;
			}
			throw new VatServiceException("Invalid column name used when accessing the Layout of the VarTableBase. ");
		}

		public void SetColumnWidth(string name, int width)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			if (this.m_VarTableLayout.ContainsKey(name))
			{
				VarTableColumnSettings columnSetting = this.m_VarTableLayout[name];
				columnSetting.Width = width;
			}
			else
			{
				// A column not stored yet starts as a copy of its defaults but takes the next free
				// number, not its default number; with columns 0 to 4 read, the new one becomes 5.
				VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
				defaults.Width = width;
				defaults.ColumnNumber = CreateColumnNumber();
				this.m_VarTableLayout.Add(name, defaults);
			}
			StoreVarTableLayout();
		}

		/// <summary>
		/// SortOrder means here always "Sort by column".
		/// </summary>
		/// <param name="name">columnName</param>
		/// <param name="order">sort order</param>
		public void GetSortOrder(out string name, out string order)
		{
			// The comparison is ordinal and case-sensitive against "None". When it matches, the
			// column name is forced back to "none" before both values are returned.
			if (VarTableLayout.VarTableSortOrder.None.ToString() == this.m_SortOrder)
			{
				this.m_SortColumn = "none";
			}
			name = this.m_SortColumn;
			order = this.m_SortOrder;
		}

		public void SetSortOrder(string name, string order)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			// Clearing needs both the name "none" and the order "None", each compared
			// case-insensitively; "none" with any other order falls through to the column check
			// below.
			if (name.Equals("none", StringComparison.InvariantCultureIgnoreCase))
			{
				if (VarTableLayout.VarTableSortOrder.None.ToString().Equals(order, StringComparison.InvariantCultureIgnoreCase))
				{
					this.m_SortColumn = "none";
					// Stored in lowercase, which GetSortOrder's case-sensitive comparison with
					// "None" does not match; the column is already "none" in that case anyway.
					this.m_SortOrder = "none";
					this.StoreVarTableLayout();
					return;
				}
			}

			// Only columns already in the dictionary can be sorted on, not ones known merely from
			// the defaults. The order must be Asc or Desc in any casing and is kept exactly as
			// passed.
			if (this.m_VarTableLayout.ContainsKey(name) && (VarTableLayout.VarTableSortOrder.Asc.ToString().Equals(order, StringComparison.InvariantCultureIgnoreCase) || VarTableLayout.VarTableSortOrder.Desc.ToString().Equals(order, StringComparison.InvariantCultureIgnoreCase)))
			{
				this.m_SortColumn = name;
				this.m_SortOrder = order;
				StoreVarTableLayout();
			}
			else
			{
				throw new VatServiceException("Invalid column name " + name + " for LeftColumn. This Column does not exit.");
			}
		}

		/// <summary>
		/// Uses the same lookup order as GetColumnWidth: false for an empty layout, then the stored
		/// value, then the default, else VatServiceException.
		/// </summary>
		public bool GetColumnVisibility(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			if (this.m_VarTableLayout.Count == 0)
			{
				return false;
			}

			if (this.m_VarTableLayout.ContainsKey(name))
			{
				return this.m_VarTableLayout[name].Visible;
			}
			
			VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
			
			if (defaults != null)
			{
				return defaults.Visible;
			}
			throw new VatServiceException("Invalid column name used when accessing the Layout of the VarTableBase. ");
		}

		public void SetColumnVisibility(string name, bool visible)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			
			if (this.m_VarTableLayout.ContainsKey(name))
			{
				VarTableColumnSettings columnSetting = this.m_VarTableLayout[name];
				columnSetting.Visible = visible;
			}
			else
			{
				VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
				defaults.Visible = visible;
				defaults.ColumnNumber = CreateColumnNumber();
				this.m_VarTableLayout.Add(name, defaults);
			}
			StoreVarTableLayout();
		}

		public int GetColumnNumber(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			
			if (this.m_VarTableLayout.Count == 0)
			{
				// -1 signals that no layout is stored yet, whatever the name.
				return -1;
			}
			
			if (this.m_VarTableLayout.ContainsKey(name))
			{
				return this.m_VarTableLayout[name].ColumnNumber;
			}
			
			// For a supported but unstored column the answer is the current entry count, not the
			// number CreateColumnNumber would assign. Example: three stored columns numbered 0, 4
			// and 7 give 3 here, while the next free number is 8.
			if (VarTableLayoutDefinitions.IsColumnSupported(name))
			{
				return this.m_VarTableLayout.Count;
			}
			else
			{
				throw new VatServiceException("Invalid column name used when accessing the Layout of the VarTableBase. ");
			}
		}

		public void SetColumnNumber(string name, int number)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			if (this.m_VarTableLayout.ContainsKey(name))
			{
				// An out-of-range number on an existing column is ignored silently, yet the layout
				// is still stored below.
				if (0 <= number && number < this.NextFreeColumnNumber)
				{
					VarTableColumnSettings columnSetting = this.m_VarTableLayout[name];
					columnSetting.ColumnNumber = number;
				}
			}
			else
			{
				VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
				// The only check is the range; the number is not compared with the numbers other
				// columns already use.
				if (0 <= number && number < this.NextFreeColumnNumber)
				{
					defaults.ColumnNumber = number;
				}
				else
				{
					// Takes the next free number and advances it, so columns added this way get
					// distinct numbers.
					defaults.ColumnNumber = CreateColumnNumber();
				}
				this.m_VarTableLayout.Add(name, defaults);
			}
			StoreVarTableLayout();
		}

		/// <summary>
		/// Zero, hidden and -1 are returned for an empty layout. For an unstored column this
		/// returns the default's own column number, unlike GetColumnNumber, which returns the entry
		/// count.
		/// </summary>
		public void GetColumnSettings(string name, out int width, out bool visible, out int columnNumber)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			if (this.m_VarTableLayout.Count == 0)
			{
				width = 0;
				visible = false;
				columnNumber = -1;
				return;
			}
			
			if (this.m_VarTableLayout.ContainsKey(name))
			{
				VarTableColumnSettings columnSetting = this.m_VarTableLayout[name];
				width = columnSetting.Width;
				visible = columnSetting.Visible;
				columnNumber = columnSetting.ColumnNumber;
				return;
			}
			
			VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
			
			if (defaults != null)
			{
				width = defaults.Width;
				visible = defaults.Visible;
				columnNumber = defaults.ColumnNumber;
				return;
			}
			
			throw new VatServiceException("Invalid column name used when accessing the Layout of the VarTableBase. ");
		}

		/// <summary>
		/// Overwrites width and visibility unconditionally, but the column number only when it lies
		/// in [0, NextFreeColumnNumber). A new column with an out-of-range number gets the next
		/// free one instead, which is how CreateInitialLayoutFor numbers the defaults.
		/// </summary>
		public void SetColumnSettings(string name, int width, bool visible, int columnNumber)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			if (this.m_VarTableLayout.ContainsKey(name))
			{
				VarTableColumnSettings columnSetting = this.m_VarTableLayout[name];
				columnSetting.Name = name;
				columnSetting.Width = width;
				columnSetting.Visible = visible;
				if (0 <= columnNumber && columnNumber < this.NextFreeColumnNumber)
				{
					columnSetting.ColumnNumber = columnNumber;
				}
			}
			else
			{
				VarTableColumnSettings defaults = VarTableLayoutDefinitions.CreateSettingFromDefault(name);
				defaults.Width = width;
				defaults.Visible = visible;
				if (0 <= columnNumber && columnNumber < this.NextFreeColumnNumber)
				{
					defaults.ColumnNumber = columnNumber;
				}
				else
				{
					defaults.ColumnNumber = CreateColumnNumber();
				}
				this.m_VarTableLayout.Add(name, defaults);
			}
			StoreVarTableLayout();
		}

		/// <summary>
		/// Parses the blob into a separate dictionary, raising the free-number counter as it goes
		/// but never lowering it, then merges the result into the live layout. Left column, sort,
		/// expert mode, top line and version are overwritten directly during parsing and never show
		/// up in the returned list, which names only columns. A duplicate column name in the blob
		/// makes Add throw.
		/// </summary>
		internal List<string> ReadVarTableLayoutOnCoreObjectChange(CoreXmlBlob xmlBlob)
		{
			Dictionary<string, VarTableColumnSettings> changedColumnSettings = new Dictionary<string, VarTableColumnSettings>();

			ReadVarTableLayout(xmlBlob, varColumn =>
			{
				changedColumnSettings.Add(varColumn.Name, varColumn);
				this.m_NextFreeColumnNumber = Math.Max(this.m_NextFreeColumnNumber, varColumn.ColumnNumber + 1);
			});
			
			var changedColumnNames = ApplyChangedColumns(m_VarTableLayout, changedColumnSettings);
			return changedColumnNames;
		}

		/// <summary>
		/// Returns removed names first, then added, then altered ones. Example: live {A, B} and
		/// read {B', C}, with B' differing from B, give [A, B, C], A removed, B replaced, C added.
		/// </summary>
		private List<string> ApplyChangedColumns(Dictionary<string, VarTableColumnSettings> varTableLayout, Dictionary<string, VarTableColumnSettings> changedColumnSettingsList)
		{
			var changedColumnNames = new List<string>();

			// First, however, remove all columns which aren't existing anymore
			if (varTableLayout.Count != changedColumnNames.Count)
			{
				// The list is still empty here, so the check skips removal only for an empty
				// layout, where Except would find nothing anyway.
				var removedColumns = varTableLayout.Keys.Except(changedColumnSettingsList.Keys);
				changedColumnNames.AddRange(removedColumns);
			}

			// AddRange has already materialised the lazy Except query, so removing from the
			// dictionary here does not disturb it.
			foreach(var name in changedColumnNames)
			{
				varTableLayout.Remove(name);
			}

			foreach (var columnEntry in changedColumnSettingsList)
			{
				VarTableColumnSettings varColumn = columnEntry.Value;
				String columnName = varColumn.Name;
				// If the current column is not existing yet, add it, in order to display every known column in the Column-Chooser
				if (!varTableLayout.Keys.Contains(columnName))
				{
					changedColumnNames.Add(columnName);
					varTableLayout.Add(columnName, varColumn);
					continue;
				}

				// Update existing column if needed
				if (!AreColumnSettingsEqual(varColumn, this.m_VarTableLayout[columnName]))
				{
					changedColumnNames.Add(columnName);
					// Replaces the instance rather than updating it, so references held to the old
					// settings object no longer reflect the layout.
					this.m_VarTableLayout[columnName] = varColumn;
				}
			}
			return changedColumnNames;
		}

		/// <summary>
		/// Writes the root VarTableLayout element in the IECPL namespace with a Version attribute.
		/// Inside it go a Columns element holding LeftColumn, SortColumn, ExpertMode and one
		/// ColumnDescription per stored column, then Lines with Topline. The reader matches only
		/// local names, so element order and nesting can change here without breaking reading, but
		/// the attribute names cannot.
		/// </summary>
		internal void WriteVarTableLayoutToXML(System.Xml.XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			xmlWriter.WriteStartElement(XmlVarTableLayout, XmlNamespaceIECPL);
			xmlWriter.WriteAttributeString(XmlAttributeVersion, GetVersion());

			// Columns
			xmlWriter.WriteStartElement(XmlColumns);

			// Left Column
			xmlWriter.WriteStartElement(XmlLeftColumn);
			// Written as LeftColumn; the reader takes the left column from LeftColumn or VarColumn
			// elements.
			xmlWriter.WriteAttributeString(XmlAttributeColumnNumber, this.LeftColumnNumber.ToString());
			xmlWriter.WriteEndElement();
			
			// Sort Column
			xmlWriter.WriteStartElement(XmlSortColumn);
			xmlWriter.WriteAttributeString(XmlAttributeName, this.m_SortColumn);
			xmlWriter.WriteAttributeString(XmlAttributeSortOrder, this.m_SortOrder);
			xmlWriter.WriteEndElement();

			// expert mode
			xmlWriter.WriteStartElement(XmlExpertMode);
			// Expert mode goes into a Name attribute as "True" or "False", which bool.Parse reads
			// back.
			xmlWriter.WriteAttributeString(XmlAttributeName, this.m_ExpertMode.ToString());
			xmlWriter.WriteEndElement();

			// Column Descriptions
			foreach (KeyValuePair<string, VarTableColumnSettings> entry in this.m_VarTableLayout)
			{
				xmlWriter.WriteStartElement(XmlColumnDescription);
				xmlWriter.WriteAttributeString(XmlAttributeName, entry.Key);
				xmlWriter.WriteAttributeString(XmlAttributeWidth, entry.Value.Width.ToString());
				xmlWriter.WriteAttributeString(XmlAttributeVisible, entry.Value.Visible.ToString());
				xmlWriter.WriteAttributeString(XmlAttributeColumnNumber, entry.Value.ColumnNumber.ToString());
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement(XmlLines);
			xmlWriter.WriteStartElement(XmlTopLine);
			xmlWriter.WriteAttributeString(XmlAttributeLineNumber, this.TopLineNumber.ToString());
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Null unless set by the version constructor or by reading a non-empty blob.
		/// </summary>
		internal string GetVersion()
		{
			return m_Version;
		}

		internal CoreXmlBlob GetCoreXmlBlobFromLayout()
		{
			var xmlBlob = new CoreXmlBlob();
			// The using block disposes the writer before the blob is returned, so all pending XML
			// is flushed first.
			using (var xmlWriter = xmlBlob.GetXmlWriter()) {
				WriteVarTableLayoutToXML(xmlWriter);
			}
			return xmlBlob;
		}

		private void StoreVarTableLayout()
		{
			if (m_StoreLayout != null)
			{
				m_StoreLayout();
			}
		}

		/// <summary>
		/// Only the names are used, through ToString, as the stored sort-order strings.
		/// </summary>
		private enum VarTableSortOrder
		{
			None = 0,
			Asc = 1,
			Desc = 2
		}
		
		/// <summary>
		/// Does nothing for an empty blob. Otherwise it positions on the root, verifies its
		/// Version, then walks every element at any depth and dispatches by local name. Scalar
		/// fields are set directly, and each ColumnDescription goes to the callback, so the caller
		/// decides where columns end up. A later element of the same kind overwrites earlier
		/// values.
		/// </summary>
		private void ReadVarTableLayout(CoreXmlBlob xmlBlob, Action<VarTableColumnSettings> addToTableLayoutList)
		{
			if (0 < xmlBlob.Length)
			{
				XmlReader reader = xmlBlob.GetXmlReader();
				reader.MoveToContent();
				
				var version = reader.GetAttribute(XmlAttributeVersion);
				m_Version = VerifyVersion(version);

				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.LocalName.Equals(XmlVarColumn) || reader.LocalName.Equals(XmlLeftColumn))
						{
							// VarColumn is also accepted as a source of the left column number; a
							// missing attribute makes int.Parse throw.
							this.m_LeftColumnNumber = int.Parse(reader.GetAttribute(XmlAttributeColumnNumber));
						}

						if (reader.LocalName.Equals(XmlSortColumn))
						{
							this.m_SortColumn = reader.GetAttribute(XmlAttributeName);
							this.m_SortOrder = reader.GetAttribute(XmlAttributeSortOrder);
						}

						if (reader.LocalName.Equals(XmlExpertMode) )
						{
							this.m_ExpertMode = bool.Parse(reader.GetAttribute(XmlAttributeName));
						}

						if (reader.LocalName.Equals(XmlColumnDescription))
						{
							VarTableColumnSettings newVarColumn = new VarTableColumnSettings();
							newVarColumn.Name = reader.GetAttribute(XmlAttributeName);
							// All four attributes are required: int.Parse and bool.Parse throw on
							// a missing or malformed value, ending the read part-way with earlier
							// fields already changed.
							newVarColumn.Width = int.Parse(reader.GetAttribute(XmlAttributeWidth));
							newVarColumn.Visible = bool.Parse(reader.GetAttribute(XmlAttributeVisible));
							newVarColumn.ColumnNumber = int.Parse(reader.GetAttribute(XmlAttributeColumnNumber));
							addToTableLayoutList(newVarColumn);
						}
						if (reader.LocalName.Equals(XmlTopLine))
						{
							this.m_TopLineNumber = int.Parse(reader.GetAttribute(XmlAttributeLineNumber));
						}
					}
				}
				reader.Close();
				reader = null;
			}
		}
		
		/// <summary>
		/// A missing or empty attribute is treated as V14_0; any value that V14_0.Equals does not
		/// accept raises VatServiceException.
		/// </summary>
		private string VerifyVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				version = StorageVersion.V14_0.ToString();
			}
			
			if (!StorageVersion.V14_0.Equals(version))
			{
				throw new VatServiceException("The 'VarTableLayout' element in the table layout does not have the expected version : " + StorageVersion.V14_0.ToString());
			}

			return version;
		}

		/// <summary>
		/// Adds each column to the live dictionary and raises the free-number counter past its
		/// number; numbers 0, 3 and 5 leave the counter at 6. A duplicate name throws from Add.
		/// </summary>
		private void ReadVarTableLayout(CoreXmlBlob xmlBlob)
		{
			ReadVarTableLayout(xmlBlob, varColumn =>
			{
				this.m_VarTableLayout.Add(varColumn.Name, varColumn);
				this.m_NextFreeColumnNumber = Math.Max(this.m_NextFreeColumnNumber, varColumn.ColumnNumber + 1);
			});
		}

		/// <summary>
		/// Returns the current counter and then advances it, so consecutive calls give n, n+1 and
		/// so on.
		/// </summary>
		private int CreateColumnNumber()
		{
			var nextColumnNr = this.m_NextFreeColumnNumber;
			this.m_NextFreeColumnNumber++;
			return nextColumnNr;
		}

		/// <summary>
		/// Compares all four fields; Name uses case-sensitive string equality.
		/// </summary>
		private bool AreColumnSettingsEqual(VarTableColumnSettings varColumn1, VarTableColumnSettings varColumn2)
		{
			var equality = false;
			if (varColumn1.Name.Equals(varColumn2.Name) &&
				varColumn1.ColumnNumber == varColumn2.ColumnNumber &&
				varColumn1.Visible == varColumn2.Visible &&
				varColumn1.Width == varColumn2.Width)
			{
				equality = true;
			}
			return equality;
		}
	}
}
