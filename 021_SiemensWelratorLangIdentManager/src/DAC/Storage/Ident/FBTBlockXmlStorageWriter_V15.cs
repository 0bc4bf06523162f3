using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage writer class for a FBTBlock
    /// </summary>
    internal class FBTBlockXmlStorageWriter_V15 : TypeOperandXmlStorageWriter_V15
    {
        static public readonly FBTBlockXmlStorageWriter_V15 Instance = new FBTBlockXmlStorageWriter_V15();

        private FBTBlockXmlStorageWriter_V15()
        { }

        /// <summary>
        /// stores the current ident instance data to an output xml stream
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForStore" /></param>
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // Base elements must precede FBT to match the reader.
            base.StoreIdentData(requirements);
            TempFBTBlockData tempFBTBlockData = (TempFBTBlockData)requirements.IdentData;

            // An empty element is still written because the reader requires FBT to be present.
            requirements.XmlWriter.WriteStartElement("FBT");
            requirements.XmlWriter.WriteEndElement();
        }

    }
}
