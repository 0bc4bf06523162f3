using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage writer class
    /// </summary>
    internal class FBBlockXmlStorageWriter_V14 : CodeBlockOperandXmlStorageWriter_V14
    {
        static public readonly FBBlockXmlStorageWriter_V14 Instance = new FBBlockXmlStorageWriter_V14();

        private FBBlockXmlStorageWriter_V14()
        { }

        /// <summary>
        /// stores the current ident instance data to an output xml stream
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForStore" /></param>
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // Base code block elements come first; FBBD must be last to match the reader.
            base.StoreIdentData(requirements);
            TempFBBlockData tempFbBlockData = (TempFBBlockData)requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("FBBD");
            // Serialized in UTC so the time compared by the synchronizer stays the same after a
            // round trip.
            requirements.XmlWriter.WriteAttributeString("IM", XmlConvert.ToString(tempFbBlockData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            requirements.XmlWriter.WriteEndElement();
        }
    }
}
