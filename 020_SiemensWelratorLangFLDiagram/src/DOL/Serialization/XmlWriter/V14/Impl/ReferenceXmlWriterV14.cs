/*
 * Collects an operand reference's UId, RefId, display name and other settings through
 * IExchangeReferenceV14 and writes them as one element. Through IWriteXmlV14 the element is named
 * ORef. Through IWriteOperandXmlV14 the caller picks the name, so the same content can appear
 * under another element.
 */
using System.Xml;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
	internal class ReferenceXmlWriterV14 : SerializerBaseV14, IExchangeReferenceV14, IWriteOperandXmlV14, IWriteXmlV14
	{
		private ReferenceDataV14 m_ReferenceData = new ReferenceDataV14();

		public ReferenceXmlWriterV14(IDependencyWriterV14 dependency) : base(dependency)
		{
		}

		private bool WriteXml(string xmlNodeName = "ORef")
		{
			bool succeeded = true;
			// Runs before any output for this element is written.
			this.m_ReferenceData.CheckConsistency();
			this.XmlWriter.WriteStartElement(xmlNodeName);
			// UId is required; a null value makes .Value throw.
			this.XmlWriter.WriteAttributeString("UId", this.m_ReferenceData.UId.Value.ToString());
			// RefId is optional and zero counts as absent: RefId 0 writes nothing, while RefId 7
			// writes RefId="7".
			if (this.m_ReferenceData.RefId != null && this.m_ReferenceData.RefId.Value != 0)
			{
				this.XmlWriter.WriteAttributeString("RefId", this.m_ReferenceData.RefId.Value.ToString());
			}
			succeeded = (succeeded & this.WriteNodeAbsoluteReference());
			this.XmlWriter.WriteEndElement();
			return succeeded;
		}

		private bool WriteNodeAbsoluteReference()
		{
			bool succeeded = true;
			// The AbsoluteReference child, with its DisplayName attribute, appears only when the
			// display string is neither null nor empty.
			if (!string.IsNullOrEmpty(this.m_ReferenceData.DisplayString))
			{
				this.XmlWriter.WriteStartElement("AbsoluteReference");
				if (!string.IsNullOrEmpty(this.m_ReferenceData.DisplayString))
				{
					this.XmlWriter.WriteAttributeString("DisplayName", this.m_ReferenceData.DisplayString);
				}
				this.XmlWriter.WriteEndElement();
			}
			return succeeded;
		}

		bool IWriteXmlV14.WriteXml()
		{
			return this.WriteXml("ORef");
		}

		bool IWriteOperandXmlV14.WriteXml(string xmlNodeName)
		{
			return this.WriteXml(xmlNodeName);
		}

		/// <summary>
		/// Each Add method only records its value, replacing any earlier one, and returns true.
		/// </summary>
		public bool AddUId(int uId)
		{
			bool result = true;
			this.m_ReferenceData.UId = new int?(uId);
			return result;
		}

		public bool AddIdentRefId(int refId)
		{
			bool result = true;
			this.m_ReferenceData.RefId = new int?(refId);
			return result;
		}

		public bool AddDisplayName(string displayString)
		{
			bool result = true;
			this.m_ReferenceData.DisplayString = displayString;
			return result;
		}

		public bool AddConversionType(ConversionType conversionType)
		{
			bool result = true;
			this.m_ReferenceData.ConversionType = new ConversionType?(conversionType);
			return result;
		}

		public bool AddLayer(ElementLayer layer)
		{
			bool result = true;
			this.m_ReferenceData.Layer = new ElementLayer?(layer);
			return result;
		}
	}
}
