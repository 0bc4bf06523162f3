/*
 * Holds the programming language of one permanent operation and moves it between the XML attribute
 * "ProgrammingLanguage" and the ProgrammingLanguage enum. Import reads the attribute through
 * ProgrammingLanguageMapper, Fill sets the value directly, and Export writes it back through the
 * same mapper.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class PermanentOperationAttributesOpns
	{
		/// <summary>
		/// ProgrammingLanguage
		/// </summary>
		public ProgrammingLanguage ProgrammingLanguage { get; set; }

		public static PermanentOperationAttributesOpns Import(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			var permanentOperationAttributes = new PermanentOperationAttributesOpns();

			// The attribute is read from the element the reader is on, so the caller must not have
			// moved the reader into the children yet.
			var lang = xmlReader.GetAttribute("ProgrammingLanguage");
			// parentUId is passed through to the mapper together with the raw attribute text.
			permanentOperationAttributes.ProgrammingLanguage = ProgrammingLanguageMapper.Map(lang, parentUId);
			return permanentOperationAttributes;
		}

		public static PermanentOperationAttributesOpns Fill(ProgrammingLanguage language)
		{
			var permanentOperationAttributes = new PermanentOperationAttributesOpns();
			permanentOperationAttributes.ProgrammingLanguage = language;
			return permanentOperationAttributes;
		}

		public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags,
			PermanentOperationAttributesOpns attributes, ProgrammingLanguage language = ProgrammingLanguage.Any)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (attributes == null)
			{
				throw new ArgumentNullException("attributes");
			}

			// XmlWriter allows attributes only while a start element is still open and no content
			// has been written, so this must run right after the caller's WriteStartElement.
			xmlWriter.WriteAttributeString("ProgrammingLanguage",
				ProgrammingLanguageMapper.Map(attributes.ProgrammingLanguage));
		}
	}
}
