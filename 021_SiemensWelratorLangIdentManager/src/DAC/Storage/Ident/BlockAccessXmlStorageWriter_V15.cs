/*
 * Writes a block-access ident to XML. The base writer stores its part first, then a BAD element is
 * appended whose BIRID attribute holds the TypeOperandRefID that the block-access reader parses
 * back.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class BlockAccessXmlStorageWriter_V15 : SimaticStorageXmlStorageWriter_V15
	{
		protected BlockAccessXmlStorageWriter_V15()
		{
		}

		public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
		{
			base.StoreIdentData(requirements);
			// IdentData must be a TempBlockAccessData, or the cast throws.
			TempBlockAccessData tempBlockAccessData = (TempBlockAccessData)requirements.IdentData;
			requirements.XmlWriter.WriteStartElement("BAD");
			requirements.XmlWriter.WriteAttributeString("BIRID", tempBlockAccessData.TypeOperandRefID.ToString());
			requirements.XmlWriter.WriteEndElement();
		}

		public static readonly BlockAccessXmlStorageWriter_V15 Instance = new BlockAccessXmlStorageWriter_V15();
	}
}
