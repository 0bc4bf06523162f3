/*
 * Writes an indirect DB access ident as the base storage output followed by an IDBD element that
 * holds the interface access reference id in IARID. The order must match the reader, which expects
 * IDBD directly after the base data.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{

    /// <summary>
    /// The private constructor leaves Instance as the only object of this class.
    /// </summary>
    class IndirectDbAccessXmlStorageWriter_V15 : SimaticStorageXmlStorageWriter_V15
    {
        #region Constructor

        // force factory to use Instance property
        private IndirectDbAccessXmlStorageWriter_V15() { }

        #endregion

        #region Factory

        public static readonly IndirectDbAccessXmlStorageWriter_V15 Instance = new IndirectDbAccessXmlStorageWriter_V15();
        #endregion

        #region Methods

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            base.StoreIdentData(requirements);
            // Throws InvalidCastException when the ident data is of any other type.
            var data = (TempIndirectDBAccessData)requirements.IdentData;
            requirements.XmlWriter.WriteStartElement("IDBD");
                requirements.XmlWriter.WriteAttributeString("IARID", data.InterfaceAcesssRefId.ToString());
            requirements.XmlWriter.WriteEndElement();
        }

        #endregion


    }
}
