/*
 * Writes the storage part of an ident to XML in two steps. The base writer first emits its own
 * content, and then an "SSD" element is added with accessibility, section, accessed area, access
 * modifier, offset, flags and id path, followed by an "AOS" list of access objects. Optional
 * attributes are left out when they hold their unset value, which keeps the XML short. Each access
 * object becomes an "AO" element whose "TD" and "ATD" children carry the serialized element type
 * and array type. A single shared instance is used, and the protected constructor lets subclasses
 * append their own elements after "SSD".
 */
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class SimaticStorageXmlStorageWriter_V15 : StorageXmlStorageWriter_V15
    {
        #region fields
        /// <summary>
        /// Shared instance. Subclasses such as the simple-access writer build on this class, which
        /// is why the constructor is protected rather than private.
        /// </summary>
        public static readonly SimaticStorageXmlStorageWriter_V15 Instance = new SimaticStorageXmlStorageWriter_V15();
        #endregion

        #region ctor

        protected SimaticStorageXmlStorageWriter_V15()
        {
            // singleton
        }

        #endregion
        #region methods

        /// <summary>
        /// Expects requirements.IdentData to be a TempSimaticStorageData; any other type makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // The base content is written first, so "SSD" follows it in the stream, and subclass
            // elements that are written after this call follow "SSD".
            base.StoreIdentData(requirements);

            var asTable = WelratorStorageXmlStorageHelper.Instance;
            var simaticStorageData = (TempSimaticStorageData)requirements.IdentData;

            requirements.XmlWriter.WriteStartElement("SSD");
            // An accessibility of 0 is omitted; any other value is written as its text from the
            // helper's lookup table.
            if (simaticStorageData.Accessibility != 0)
            {
                requirements.XmlWriter.WriteAttributeString("ACC", asTable.Acc2String[simaticStorageData.Accessibility]);
            }
            
            // The section is always written, even when it holds its default value.
            requirements.XmlWriter.WriteAttributeString("S", asTable.Section2String[simaticStorageData.Section]);
            // NotSet areas and modifiers are left out, so a missing "AA" or "AM" attribute stands
            // for NotSet.
            if (simaticStorageData.AccessedArea != ParameterArea.NotSet)
            {
                requirements.XmlWriter.WriteAttributeString("AA", asTable.Pa2String[simaticStorageData.AccessedArea]);
            }

            if (simaticStorageData.AccessModifier != AccessModifier.NotSet)
            {
                requirements.XmlWriter.WriteAttributeString("AM", simaticStorageData.AccessModifier.ToString());
            }

            // The absolute offset is always written as its decimal text.
            requirements.XmlWriter.WriteAttributeString("AO", simaticStorageData.AbsOffset.ToString());

            // SO and RO are passed opposite default values, so each one
            // leaves a different default out of the XML.
            requirements.XmlWriter.WriteAttribute("SO", simaticStorageData.IsSymbolicOnly, defaultValue: true);
            requirements.XmlWriter.WriteAttribute("RO", simaticStorageData.IsReadOnly, defaultValue: false);

            // The id path segments are joined with ':'; for example, segments "3", "1" and "9"
            // become "3:1:9".
            requirements.XmlWriter.WriteAttributeString("MID", simaticStorageData.IdPath.Join(":"));

            // The access-object list is written inside "SSD", so it must come before the closing
            // WriteEndElement.
            Write_AccessObjects(requirements.XmlWriter, simaticStorageData, requirements.ImTypeStringSerializer);

            requirements.XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// An "AOS" element is always written. A null AccessObjects list yields an empty element
        /// rather than no element, so a reader can count on it being there.
        /// </summary>
        private void Write_AccessObjects(XmlWriter writer, TempSimaticStorageData simaticStorageData, IImTypeStringSerializer serializer)
        {
            writer.WriteStartElement("AOS");
            if (simaticStorageData.AccessObjects != null)
            {
                foreach (AccessObject ao in simaticStorageData.AccessObjects)
                {
                    WriteAccessObject(writer, ao, serializer);
                }
            }
            writer.WriteEndElement();
        }

        private void WriteAccessObject(XmlWriter writer, AccessObject accObj, IImTypeStringSerializer serializer)
        {
            writer.WriteStartElement("AO");

            writer.WriteAttributeString("N", accObj.Name);
            // for serialization: iterate through array, store as str seperated by '.'
            var refIndicesStr = accObj.RefIdIndices != null ? string.Join(".", accObj.RefIdIndices) : "";
            // The indices are joined with '.'; for example, {2, 0, 5} gives "2.0.5", and null
            // gives an empty attribute.
            writer.WriteAttributeString("RIDI", refIndicesStr);
            writer.WriteAttributeString("BO", accObj.RelBitOffset.ToString());
            writer.WriteAttributeString("BS", accObj.ElementBitSize.ToString());
            // Flags are written only when some are set, as the unsigned number of the combined
            // flag bits.
            if (accObj.DerefFlagsValue != DerefFlags.None)
            {
                writer.WriteAttributeString("DF", ((uint)accObj.DerefFlagsValue).ToString());
            }
            
            WriteTypeData(writer, accObj.ImType, accObj.ArrayImType, serializer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Always writes two sibling elements: "TD" for the element type and "ATD" for the array
        /// type. Each holds the format and value strings that the serializer returns.
        /// </summary>
        private void WriteTypeData(XmlWriter writer, IImType type, IImType arrayType, IImTypeStringSerializer serializer)
        {
            writer.WriteStartElement("TD");
            ImTypeSerializerData imTypeSerializerData = serializer.Serialize(type);
            writer.WriteAttributeString("TDF", imTypeSerializerData.DataTypeFormat);
            writer.WriteAttributeString("T", imTypeSerializerData.DataTypeValue);
            writer.WriteEndElement();

            writer.WriteStartElement("ATD");
            imTypeSerializerData = serializer.Serialize(arrayType);
            writer.WriteAttributeString("TDF", imTypeSerializerData.DataTypeFormat);
            writer.WriteAttributeString("T", imTypeSerializerData.DataTypeValue);
            writer.WriteEndElement();
        }
        #endregion
    }
}
