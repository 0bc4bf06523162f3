/*
 * Reads and writes the Label element of a LabelOpns. Export writes an empty Label element that
 * carries only the label's attributes. Import builds new LabelAttributesOpns from the current
 * element's Name attribute, which must be present and non-empty and must pass
 * OpnsStaticHelper.CheckForName. Both public methods are virtual.
 */
using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	internal class OtherLanguageLabelLogicV14SP1 : ICalculateInterface
	{
		public virtual void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			// The cast through object requires opns to be a LabelOpns at run time; anything else
			// throws InvalidCastException.
			Export(xmlWriter, flags, (LabelOpns)(object)opns, opns.Language);
		}

		private static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, LabelOpns label, ProgrammingLanguage language = default(ProgrammingLanguage))
		{
			if (label == null)
			{
				throw new ArgumentNullException("label");
			}
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			// The element has no children; all label data is carried in its attributes.
			xmlWriter.WriteStartElement("Label");
			label.Attributes.Export(xmlWriter, flags);
			xmlWriter.WriteEndElement();
		}

		public virtual void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			if (parentUId == null)
			{
				throw new ArgumentNullException("parentUId");
			}
			ImportV14Sp1(xmlReader, parentUId, (LabelOpns)(object)opns);
		}

		private static void ImportV14Sp1(XmlReader xmlReader, string parentUId, LabelOpns label)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			if (parentUId == null)
			{
				throw new ArgumentNullException("parentUId");
			}
			// This replaces the label's attributes outright, so anything set before import is
			// discarded. The reader is not moved.
			label.Attributes = ImportAttributes(xmlReader, parentUId);
		}

		private static LabelAttributesOpns ImportAttributes(XmlReader xmlReader, string parentUId)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			if (parentUId == null)
			{
				throw new ArgumentNullException("parentUId");
			}
			LabelAttributesOpns labelAttributesOpns = new LabelAttributesOpns();
			// Only Name is read here. A missing or empty Name fails before the name check runs.
			labelAttributesOpns.Name = xmlReader.GetAttribute("Name");
			if (string.IsNullOrEmpty(labelAttributesOpns.Name))
			{
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Label", parentUId);
			}
			OpnsStaticHelper.CheckForName(labelAttributesOpns.Name, "Name", "Label", parentUId);
			return labelAttributesOpns;
		}
	}
}
