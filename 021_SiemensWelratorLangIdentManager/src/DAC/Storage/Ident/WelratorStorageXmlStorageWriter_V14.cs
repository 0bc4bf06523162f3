/*
 * Writes an ident's storage data in the V14 XML layout, mirroring the V14 reader. StoreIdentData
 * first lets the base class write its content, then casts the ident data to
 * TempSimaticStorageData. It emits one SSD element with attributes and an AOS child that holds one
 * AO element per access object. ACC, AA and AM are omitted when they equal Public, Variable and
 * AmUndefined, the defaults the reader falls back to. SO and RO go through a helper given the same
 * defaults of true and false. Enum codes come from the shared helper maps.
 */
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// The writer/serializer for V14 of the xml format
    /// </summary>
    internal class WelratorStorageXmlStorageWriter_V14 : StorageXmlStorageWriter_V14
    {
        protected WelratorStorageXmlStorageWriter_V14()
        {
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base content is written first, so the SSD element follows it in the output.
            base.StoreIdentData(requirements);

            var storageHelper = WelratorStorageXmlStorageHelper.Instance;

            var welratorStorageData = (TempSimaticStorageData) requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("SSD");

            if (welratorStorageData.Accessibility != Accessibility.Public)
            {
                requirements.XmlWriter.WriteAttributeString("ACC", storageHelper.Acc2String[welratorStorageData.Accessibility]);
            }

            // S is always written; Section.NONE appears as "U".
            requirements.XmlWriter.WriteAttributeString("S", storageHelper.Section2String[welratorStorageData.Section]);
            if (welratorStorageData.AccessedArea != ParameterArea.Variable)
            {
                requirements.XmlWriter.WriteAttributeString("AA", storageHelper.Pa2String[welratorStorageData.AccessedArea]);
            }

            if (welratorStorageData.AccessModifier != AccessModifier.AmUndefined)
            {
                // The modifier is written by its enum member name, not by a helper code.
                requirements.XmlWriter.WriteAttributeString("AM", welratorStorageData.AccessModifier.ToString());
            }

            requirements.XmlWriter.WriteAttributeString("AO", welratorStorageData.AbsOffset.ToString());
            requirements.XmlWriter.WriteAttribute("SO", welratorStorageData.IsSymbolicOnly, true);
            requirements.XmlWriter.WriteAttribute("RO", welratorStorageData.IsReadOnly, false);

            // The id path is joined with colons, and the reader passes this text to MemberID.
            requirements.XmlWriter.WriteAttributeString("MID", welratorStorageData.IdPath.Join(":"));

            Write_AccessObjects(requirements.XmlWriter, welratorStorageData);

            requirements.XmlWriter.WriteEndElement();
        }

        private void Write_AccessObjects(XmlWriter writer, TempSimaticStorageData welratorStorageData)
        {
            // AOS is written even with no access objects, because the reader seeks it after SSD
            // and throws if it is not found.
            writer.WriteStartElement("AOS");
            if (welratorStorageData.AccessObjects != null)
            {
                foreach (var ao in welratorStorageData.AccessObjects)
                {
                    writer.WriteStartElement("AO");
                    writer.WriteAttributeString("N", ao.Name);
                    // Indices [3, 0, 7] are written as "3.0.7"; null indices give an empty string,
                    // which reads back as an empty array.
                    var ridi = ao.RefIdIndices != null ? string.Join(".", ao.RefIdIndices) : "";
                    writer.WriteAttributeString("RIDI", ridi);
                    // Types are always written inline as T and AT; this layout has no TD or ATD
                    // children and no DF attribute.
                    writer.WriteAttributeString("T", OperandSoftwareTypeUtilities.Serialize(ao.Type));
                    writer.WriteAttributeString("AT", OperandSoftwareTypeUtilities.Serialize(ao.ArrayType));
                    writer.WriteAttributeString("BO", ao.RelBitOffset.ToString());
                    writer.WriteAttributeString("BS", ao.ElementBitSize.ToString());
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }
}
