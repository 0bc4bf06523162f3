/*
 * Writes a local constant by letting the base writer emit the inherited elements first. It then
 * appends an empty LCD element whose MID attribute holds the id path joined with ':', the text
 * that the LCD reader parses back through MemberID.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class LocalConstantXmlStorageWriter_V14 : ConstantXmlStorageWriter_V14
    {
        public static readonly LocalConstantXmlStorageWriter_V14 Instance = new LocalConstantXmlStorageWriter_V14();

        protected LocalConstantXmlStorageWriter_V14() { }


        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // This must come first, because the reader expects the LCD element only after the
            // constant data.
            base.StoreIdentData(requirements);

            requirements.XmlWriter.WriteStartElement("LCD");
            // The cast throws InvalidCastException when IdentData is not a TempLocalConstantData.
            requirements.XmlWriter.WriteAttributeString("MID", ((TempLocalConstantData)requirements.IdentData).IdPath.Join(":"));
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
