/*
 * Writes a reference operand ident to XML storage. The base writers emit their layers, ending with
 * the OD operand element. Then an RD element stores the referenced ident's ref id in its R
 * attribute. One instance is exposed through Instance.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class ReferenceXmlStorageWriter_V15 : OperandXmlStorageWriter_V15
    {
        #region Construction

        /// <summary>
        ///     Constructs XML DA writer.
        /// </summary>
        protected ReferenceXmlStorageWriter_V15()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageWriter Members

        /// <copydoc cref="IIdentXmlStorageWriter.StoreIdentData(IRequiredDataAndServicesForStore)" />
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base must write first, because the reader expects the earlier elements before
            // RD.
            base.StoreIdentData(requirements);

            TempReferenceOperandData data = (TempReferenceOperandData)requirements.IdentData;
            requirements.XmlWriter.WriteStartElement("RD");
            // Written with ToString and read back with int.TryParse; text that fails to parse
            // there makes loading throw.
            requirements.XmlWriter.WriteAttributeString("R", data.ReferenceRefId.ToString());

            requirements.XmlWriter.WriteEndElement();
        }

        #endregion IIdentXmlStorageWriter Members

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly ReferenceXmlStorageWriter_V15 Instance = new ReferenceXmlStorageWriter_V15();

        #endregion ISingleton Member
    }
}
