using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage writer class
    /// </summary>
    internal class DirectTypeXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
    {
        static public readonly DirectTypeXmlStorageWriter_V15 Instance = new DirectTypeXmlStorageWriter_V15();
        protected DirectTypeXmlStorageWriter_V15()
        { }

        /// <summary>
        /// stores the current ident instance data to an output xml stream
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForStore" /></param>
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base writes the ident and operand elements first; the DTD element must come
            // after them because the reader expects that order.
            base.StoreIdentData(requirements);
            TempDirectTypeData directTypeData = (TempDirectTypeData) requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("DTD");
            // Written with ToString so the reader's UInt32.TryParse gives back the same id.
            requirements.XmlWriter.WriteAttributeString("R", directTypeData.DirectTypeRId.ToString());
            requirements.XmlWriter.WriteEndElement();
        }

    }
}
