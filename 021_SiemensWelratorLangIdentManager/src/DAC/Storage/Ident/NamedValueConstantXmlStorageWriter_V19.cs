/*
 * Writes a named-value constant by letting the base constant writer emit the inherited elements
 * first. It then appends an empty NVCD element carrying the NVT and NVTRID attributes that the
 * NVCD reader fetches by name.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class NamedValueConstantXmlStorageWriter_V19 : ConstantXmlStorageWriter_V15
    {
        public static readonly NamedValueConstantXmlStorageWriter_V19 Instance = new NamedValueConstantXmlStorageWriter_V19();

        protected NamedValueConstantXmlStorageWriter_V19() { }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // This must come first, because the reader expects NVCD only after the constant data.
            base.StoreIdentData(requirements);

            // The cast throws InvalidCastException when IdentData is not a
            // TempNamedValueConstantData.
            TempNamedValueConstantData namedValueConstantData = (TempNamedValueConstantData)requirements.IdentData;
            requirements.XmlWriter.WriteStartElement("NVCD");
            requirements.XmlWriter.WriteAttributeString("NVT", namedValueConstantData.NamedValueTypeName);
            // The reference id is written as decimal text, which the reader turns back into an int
            // through ParseIntAttribute.
            requirements.XmlWriter.WriteAttributeString("NVTRID", namedValueConstantData.NamedValueTypeRefId.ToString());
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
