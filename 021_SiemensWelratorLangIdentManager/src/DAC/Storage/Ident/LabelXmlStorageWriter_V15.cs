/*
 * Stores V15 label idents as the base ident data followed by an LD element. Its LID attribute
 * holds the label ID, which LabelXmlStorageReader_V15 parses back with int.TryParse.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DOLExternal.Ident;
    using DACPrivate.DataAbstraction;
    using Interfaces;
    using System.Xml;

    /// <summary>
    /// Writer for ident data.
    /// </summary>
    internal class LabelXmlStorageWriter_V15 : IdentXmlStorageWriter_V15
    {
        public static readonly LabelXmlStorageWriter_V15 Instance = new LabelXmlStorageWriter_V15();

        protected LabelXmlStorageWriter_V15()
        {
        }


        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base output must precede LD, and the cast throws for ident data that is not
            // TempLabelData.
            base.StoreIdentData(requirements);
            TempLabelData tempLabelData = (TempLabelData)requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("LD");
            requirements.XmlWriter.WriteAttributeString("LID", tempLabelData.LabelId.ToString());
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
