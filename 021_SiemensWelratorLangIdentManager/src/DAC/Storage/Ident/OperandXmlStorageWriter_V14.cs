/*
 * Writes the operand layer of an ident to XML storage in two format variants, after the base
 * writer's output. Each variant writes an OD element with an optional data type reference and the
 * bit size. V14 adds the type as a serialized software type name in a T attribute. V15 puts the
 * type in a TD child whose TDF and T attributes come from the ImTypeStringSerializer. Derived
 * writers call these through base and then append their own element, in the order the operand
 * readers expect.
 */
using System.Globalization;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class OperandXmlStorageWriter_V14 : IdentXmlStorageWriter_V14
    {
        #region Construction

        /// <summary>
        ///     Constructs XML DA writer.
        /// </summary>
        protected OperandXmlStorageWriter_V14()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageWriter Members

        /// <copydoc cref="IIdentXmlStorageWriter.StoreIdentData(IRequiredDataAndServicesForStore)" />
        public override void StoreIdentData(IRequiredDataAndServicesForStore requierements)
        {
            // The base output goes first, because the operand reader is called only after the
            // ident layer is read.
            base.StoreIdentData(requierements);

            // Throws InvalidCastException unless the ident data is operand data or derives from
            // it.
            TempOperandData data = (TempOperandData)requierements.IdentData;

            requierements.XmlWriter.WriteStartElement("OD");

            // Only the software type name is stored; the V14 reader rebuilds the full type from
            // it.
            string typeName = OperandSoftwareTypeUtilities.Serialize(data.SwType.SplSwType);
            requierements.XmlWriter.WriteAttributeString("T", typeName);

            // A zero reference writes no DTR attribute.
            if (data.DataTypeReference != 0)
            {
                requierements.XmlWriter.WriteAttributeString("DTR", data.DataTypeReference.ToString());
            }

            // Invariant culture keeps the number text independent of the machine's regional
            // settings.
            requierements.XmlWriter.WriteAttributeString("S",
                                                         data.BitSize.ToString(
                                                                               CultureInfo
                                                                                   .InvariantCulture));
            // OD is closed here, so a derived writer's element becomes a sibling after it, which
            // the reader reaches with ReadToNextElement.
            requierements.XmlWriter.WriteEndElement();
        }

        #endregion IIdentXmlStorageWriter Members
    }

    internal class OperandXmlStorageWriter_V15 : IdentXmlStorageWriter_V15
    {
        #region Construction

        /// <summary>
        ///     Constructs XML DA writer.
        /// </summary>
        protected OperandXmlStorageWriter_V15()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageWriter Members

        /// <copydoc cref="IIdentXmlStorageWriter.StoreIdentData(IRequiredDataAndServicesForStore)" />
        public override void StoreIdentData(IRequiredDataAndServicesForStore requierements)
        {
            base.StoreIdentData(requierements);

            TempOperandData data = (TempOperandData)requierements.IdentData;

            requierements.XmlWriter.WriteStartElement("OD");

            // The V15 layout takes the type from the serializer supplied with the requirements,
            // not from the software type name.
            var imTypeSerializer = requierements.ImTypeStringSerializer;

            if (data.DataTypeReference != 0)
            {
                requierements.XmlWriter.WriteAttributeString("DTR", data.DataTypeReference.ToString());
            }

            requierements.XmlWriter.WriteAttributeString("S",
                                                         data.BitSize.ToString(
                                                                               CultureInfo
                                                                                   .InvariantCulture));

            // TD is opened only after the OD attributes, because XmlWriter accepts attributes only
            // before child content.
            requierements.XmlWriter.WriteStartElement("TD");
            // The serializer splits the type into a format string and a value string, stored as
            // TDF and T.
            var imTypeSerializerData = imTypeSerializer.Serialize(data.SwType);
            requierements.XmlWriter.WriteAttributeString("TDF", imTypeSerializerData.DataTypeFormat);
            requierements.XmlWriter.WriteAttributeString("T", imTypeSerializerData.DataTypeValue);
            requierements.XmlWriter.WriteEndElement();

            // Closes OD after TD, leaving TD nested inside it as the V15 reader expects.
            requierements.XmlWriter.WriteEndElement();
        }

        #endregion IIdentXmlStorageWriter Members
    }
}
