/*
 * Writes a wire's connection to a reference as one UId attribute holding the referenced element's
 * UId. WireXmlWriterV11 opens and closes the OCon element around it.
 */
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Connection
{
    internal class ConnectionToReferenceWriter : ConnectionToReferenceDataV11, IConnectionWriter
    {
        #region IConnectionWriter
        /// <summary>
        /// Writes no other attributes and always returns true.
        /// </summary>
        public bool WriteAttributes(System.Xml.XmlWriter xmlWriter)
        {
            bool success = true;
            // Writing the ReferenceUId of the reference this connection is connected with
            xmlWriter.WriteAttributeString("UId", ReferenceUId.ToString());
            return success;

        }
        #endregion

    }






}
