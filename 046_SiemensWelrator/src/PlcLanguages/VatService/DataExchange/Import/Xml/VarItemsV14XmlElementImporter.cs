/*
 * Copies the VarItems section of a V14 watch table XML into an existing table storage. After the
 * VarItems element and its Version are checked, the VarLines content is re-wrapped in a fresh
 * VarItems element stamped V14 and stored verbatim as an XML blob on the item attributes. The line
 * comments that follow are then set one per key on the item container. Without a VarLines element
 * the storage is left unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Xml = Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.PlcLanguages.VatService.DataExchange.Import.Xml
{
	/// <summary>
	/// This importer imports xml data to the VarItems of a watch table.
	/// This is the V14 version of the xml representation.
	/// </summary>
	class VarItemsV14XmlElementImporter : IVatTableXmlElementImporter
	{
		readonly IVatImporterPersistencyAccess m_persistency;

        public VarItemsV14XmlElementImporter(IVatImporterPersistencyAccess persistency)
		{
			if (persistency == null)
			{
				throw new ArgumentNullException("persistency");
			}
			m_persistency = persistency;
		}

		#region IVatTableXmlElementImporter Members

		public void Import(XmlReader sourceReader, IVarTableStorage destStorage)
		{
			if (!sourceReader.ReadToFollowingElement("VarItems"))
			{
				throw new VatServiceImpExpException("The imported xml must contain the 'VarItems' element");
			}

			VerifyVersion(sourceReader);

			if (!sourceReader.ReadToFollowingElement("VarLines"))
			{
				return;
			}

            // Index 0 is taken without a check, so the storage's core object must have at least
            // one linked item container.
            var linkedContainer = destStorage.CoreObject.GetLinkedObjects(VarTableData.AggregatedVarItemContainer)[0];
			ReadLines(sourceReader, linkedContainer);

            ReadComments(sourceReader, linkedContainer);
		}

		#endregion

		private static void VerifyVersion(XmlReader sourceReader)
		{
			string version = sourceReader.GetAttribute("Version");
			if(string.IsNullOrEmpty(version))
			{
				// A missing or empty Version attribute is replaced by the V14 version text before
				// the comparison, so absence is handled like an explicit V14.
				version = StorageVersion.V14_0.ToString();
			}

			if (!StorageVersion.V14_0.Equals(version))
			{
				throw new VatServiceImpExpException("The 'VarItems' element in the imported xml does not have the expected version : " + StorageVersion.V14_0.ToString());
			}
		}

        private void ReadLines(XmlReader sourceReader, ICoreObject varItemContainer)
        {
            var aggregatedVarItems = varItemContainer.GetLinkedObjects(VarItemContainerData.AggregatedVarItems)[0];
            var attribute = (IVarItemAttributes)aggregatedVarItems.GetAttributeSet(typeof(IVarItemAttributes));

            var sb = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, WriteEndDocumentOnClose = true };
            
            using (XmlWriter xmlWriter = XmlWriter.Create(sb, settings))
            {
                xmlWriter.WriteStartElement("VarItems", sourceReader.NamespaceURI);
                xmlWriter.WriteAttributeString("Version", StorageVersion.V14_0.ToString());
                // WriteNode copies the current VarLines node with its whole subtree and moves the
                // reader past it, which leaves the reader where ReadComments continues.
                xmlWriter.WriteNode(sourceReader, true);
            }

            // The wrapper VarItems element is closed only when the writer is disposed, because
            // WriteEndDocumentOnClose is set, so the string is complete only after the using
            // block.
            var lines = sb.ToString();
            attribute.ItemData = new CoreXmlBlob(lines);
        }

        private void ReadComments(XmlReader sourceReader, ICoreObject varItemContainer)
        {
            var comments = VarItemXmlProcessing.ReadXmlComments(sourceReader, m_persistency.CreateCoreText);

            var attrSet = (IGenericAttributeSet)varItemContainer.GetAttributeSet(typeof(LineComments));
            foreach (var pair in comments)
            {
                // The generic attribute set is addressed by string names, so each comment key is
                // first converted with ValueTypeConverter.
                string key = ValueTypeConverter.ToString(pair.Key);
                attrSet.SetAttribute(key, pair.Value);
            }
        }
	}	
}
