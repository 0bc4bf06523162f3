/*
 * Writes an address ident to XML. The inherited constant writer stores its part first, then an AD
 * element is appended whose SSRID attribute holds the SimaticStorageRefId.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.StaticSymbol;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class AddressXmlStorageWriter_V15 : ConstantXmlStorageWriter_V15
	{
		protected AddressXmlStorageWriter_V15()
		{
		}

		public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
		{
			base.StoreIdentData(requirements);
			// The cast throws InvalidCastException unless IdentData is a TempAddressData, so this
			// writer must only be chosen for address data.
			TempAddressData tempAddressData = (TempAddressData)requirements.IdentData;
			requirements.XmlWriter.WriteStartElement("AD");
			requirements.XmlWriter.WriteAttributeString("SSRID", tempAddressData.SimaticStorageRefId.ToString());
			requirements.XmlWriter.WriteEndElement();
		}

		public static readonly AddressXmlStorageWriter_V15 Instance = new AddressXmlStorageWriter_V15();
	}
}
