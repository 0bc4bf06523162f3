/*
 * Writes a multi-instance access by letting the base writer emit all inherited elements first. It
 * then appends an empty MIAD element that holds the UDT reference id, the three absolute offsets
 * and the three bit sizes as decimal text attributes, under the names the MIAD reader looks up.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class MultInstAccessXmlStorageWriter_V14 : InterfaceAccessXmlStorageWriter_V14
    {
        public static readonly MultInstAccessXmlStorageWriter_V14 Instance = new MultInstAccessXmlStorageWriter_V14();

        protected MultInstAccessXmlStorageWriter_V14() { }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // This must come first, because the reader expects MIAD only after the
            // interface-access data.
            base.StoreIdentData(requirements);

            // The cast throws InvalidCastException when IdentData is not a TempMultInstAccessData.
            TempMultInstAccessData tempIdentData = (TempMultInstAccessData)requirements.IdentData;
            requirements.XmlWriter.WriteStartElement("MIAD");
            // Writing MURID first does not have to match the reader's order, because the reader
            // fetches each attribute by name.
            requirements.XmlWriter.WriteAttributeString("MURID", tempIdentData.MfbUDTRefId.ToString());
            requirements.XmlWriter.WriteAttributeString("CO", tempIdentData.ClassicAbsOffset.ToString());
            requirements.XmlWriter.WriteAttributeString("RO", tempIdentData.RetainAbsOffset.ToString());
            requirements.XmlWriter.WriteAttributeString("VO", tempIdentData.VolatileAbsOffset.ToString());
            requirements.XmlWriter.WriteAttributeString("CS", tempIdentData.ClassicBitSize.ToString());
            requirements.XmlWriter.WriteAttributeString("RS", tempIdentData.RetainBitSize.ToString());
            requirements.XmlWriter.WriteAttributeString("VS", tempIdentData.VolatileBitSize.ToString());
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
