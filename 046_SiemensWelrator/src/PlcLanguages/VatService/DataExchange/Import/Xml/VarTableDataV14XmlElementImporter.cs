/*
 * Turns the VarTableData section of a V14 watch table XML into named creation arguments and asks
 * the persistency layer to create a new watch table from them. Reading is strictly forward:
 * IVarTableAttributeData, ICoreAttributes and FreeIds are visited in that order, and each step
 * continues from where the previous one left the reader, so a section placed earlier than expected
 * is not found. The Name argument also serves as the table name for TryCreateVarTable, and a null
 * result is reported as an import error.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Xml = Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
	/// <summary>
	/// This importer imports xml data to the VarTableData of a watch table. It handles version element version 14.
	/// </summary>
	class VarTableDataV14XmlElementImporter : IVatTableXmlImporter
	{
		readonly IVatImporterPersistencyAccess m_persistency;

        public VarTableDataV14XmlElementImporter(IVatImporterPersistencyAccess persistency)
		{
			if (persistency == null)
			{
				throw new ArgumentNullException("persistency");
			}
			m_persistency = persistency;
		}

		#region IVatTableXmlImporter Members

		public IVarTableStorage Import(XmlReader reader)
		{
			var initialArguments = ReadVarTableData(reader);

			// ReadCoreAttributes adds Name unconditionally, so this lookup finds it once
			// ReadVarTableData has returned.
			string tableName = initialArguments["Name"].ToString();
			var table = m_persistency.TryCreateVarTable(tableName, initialArguments);

			if (table == null)
			{
				throw new VatServiceImpExpException("Could not create a new watch table with imported data. table=" + tableName);
			}

			return table.Storage;
		}

		#endregion

		// read elements :	<VarTableData> 
		//					<IVarTableAttributeData>
		//					<ICoreAttributes>
		//					<FreeIds>
        //					</VarTableData>
        NameObjectCollection ReadVarTableData(XmlReader reader)
        {
            var initialArguments = new NameObjectCollection();

            ReadIVarTableAttributeData(reader, initialArguments);
            ReadCoreAttributes(reader, initialArguments);
            ReadFreeIds(reader, initialArguments);

            return initialArguments;
        }

		void ReadIVarTableAttributeData(XmlReader reader, NameObjectCollection initialArguments)
		{
			if (!reader.ReadToFollowingElement("IVarTableAttributeData"))
			{
				throw new VatServiceImpExpException("Xml file does not contain the IVarTableAttributeData element!");
			}

			// Numeric attributes go through the ToType helper with default(T) as its second
			// argument, and MonOptLevel goes through ToEnum with the enum's default value.
			var webServerProperties = Parse<long>(reader.GetAttribute("WebServerProperties"));
			initialArguments.Add("WebServerProperties", webServerProperties);

			int positionCurrentId = Parse<int>(reader.GetAttribute("PositionCurrentId"));
			initialArguments.Add("PositionCurrentId", positionCurrentId);

			var monOptLevel = ParseEnum<MonitoringOptimizationLevel>(reader.GetAttribute("MonOptLevel"), 
				default(MonitoringOptimizationLevel));
			initialArguments.Add("MonOptLevel", monOptLevel);

            // ReadInnerXml takes everything inside IVarTableAttributeData as the layout and also
            // moves the reader past that element's end, which is where the ICoreAttributes search
            // starts.
            var varTableLayout = ReadVarTableLayout(reader);
            initialArguments.Add("VarTableLayout", varTableLayout);
		}

        CoreXmlBlob ReadVarTableLayout(XmlReader reader)
        {
            string innerXml = reader.ReadInnerXml();
            return new CoreXmlBlob(innerXml);
        }

        void ReadCoreAttributes(XmlReader reader, NameObjectCollection initialArguments)
        {
            if (!reader.ReadToFollowingElement("ICoreAttributes"))
            {
                throw new VatServiceImpExpException("Xml file does not contain the ICoreAttributes element!");
            }

            var creationTime = ParseDateTime(reader.GetAttribute("CreationTime"));
            initialArguments.Add("CreationTime", creationTime);

            var modifiedTime = ParseDateTime(reader.GetAttribute("ModifiedTime"));
            initialArguments.Add("ModifiedTime", modifiedTime);

            // Name and Author are read in this order without checking the search result, so both
            // must follow ICoreAttributes in this sequence.
            reader.ReadToFollowingElement("Name");
            string name = reader.ReadElementContentAsString();
            initialArguments.Add("Name", name);

            reader.ReadToFollowingElement("Author");
            string author = reader.ReadElementContentAsString();
            initialArguments.Add("Author", author);

            ReadCoreAttributesComment(reader, initialArguments);
        }

        void ReadCoreAttributesComment(XmlReader reader, NameObjectCollection initialArguments)
        {
            // Comment is optional, and without it no Comment argument is added.
            if (!reader.ReadToFollowingElement("Comment"))
            {
                return;
            }

            ICoreTextDataAccess comment = null;
            // ReadSubtree confines the loop to the Comment element, and disposing it leaves the
            // outer reader on the Comment end tag.
            using (var xmlReader = reader.ReadSubtree())
            {
                while (!xmlReader.EOF)
                {
                    if (xmlReader.NodeType == XmlNodeType.Element &&
                        String.Equals(xmlReader.LocalName, "Text", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The text container is created on the first Text element, so a Comment
                        // without Text children adds nothing, while whitespace-only Text elements
                        // still create it but set no entry.
                        if (comment == null) comment = m_persistency.CreateCoreText();

                        var culture = ReadAttributeCulture(xmlReader);
                        // ReadElementContentAsString already moves past the element, so this
                        // branch must not call Read as well or the next sibling would be skipped.
                        string text = xmlReader.ReadElementContentAsString();
                        if (!String.IsNullOrWhiteSpace(text))
                        {
                            comment[culture] = text;
                        }
                    }
                    else
                    {
                        xmlReader.Read();
                    }
                }
            }

            if (comment != null)
            {
                initialArguments.Add("Comment", comment);
            }
        }

        void ReadFreeIds(XmlReader reader, NameObjectCollection initialArguments)
        {
            if (!reader.ReadToFollowingElement("FreeIds"))
            {
                return;
            }

            var freeIds = new CoreArrayInt32();
            // Unlike the comment loop, this one runs on the given reader until its end, so every
            // Id element left in that input is collected, not only the children of FreeIds.
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element &&
                    String.Equals(reader.LocalName, "Id", StringComparison.InvariantCultureIgnoreCase))
                {
                    var id = Parse<int>(reader.ReadElementContentAsString());
                    freeIds.Add(id);
                }
                else
                {
                    reader.Read();
                }
            }

            // An empty list is left out of the arguments rather than passed as an empty array.
            if (freeIds.Count != 0)
            {
                initialArguments.Add("FreeIds", freeIds);
            }
        }

        CultureInfo ReadAttributeCulture(XmlReader xmlReader)
        {
            string cultureAttr = xmlReader.GetAttribute("Culture");
            // GetCultureInfo throws for a missing or unknown culture name, which aborts the whole
            // import.
            return CultureInfo.GetCultureInfo(cultureAttr);
        }

		T Parse<T>(string value) where T : struct, IConvertible
		{
			return value.ToType(default(T));
		}

        DateTime ParseDateTime(string value)
        {
            return value.ToDateTimeFromXml();
        }

	    private T ParseEnum<T>(string value, T defaultValue) where T : struct, IConvertible
	    {
	        return value.ToEnum(defaultValue);
	    }
	}
}
