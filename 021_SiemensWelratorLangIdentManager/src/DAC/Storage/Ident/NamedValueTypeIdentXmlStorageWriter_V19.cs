/*
 * Writes a named value type ident to XML storage in the layout the V19 reader loads. After the
 * base writers' output, which includes the OD operand element, it adds an NVTD element. NVTD holds
 * the type RId, the default value's format and flags, the source default value name, the access
 * qualifier and a DV child with the literal default value. Element names, attribute names and
 * their nesting must stay in step with the reader.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class NamedValueTypeIdentXmlStorageWriter_V19 : OperandXmlStorageWriter_V15
    {
        #region Construction

        /// <summary>
        ///     Constructor
        /// </summary>
        protected NamedValueTypeIdentXmlStorageWriter_V19()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageWriter

        /// <copydoc cref="IIdentXmlStorageWriter.StoreIdentData(IRequiredDataAndServicesForStore)" />
        public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
        {
            // This must run first, because the reader consumes the earlier elements before it
            // looks for NVTD.
            base.StoreIdentData(requirements);

            var writer = requirements.XmlWriter;
            // Throws InvalidCastException unless the ident data is named value type data.
            var data = (TempNamedValueTypeIdentData)requirements.IdentData;

            writer.WriteStartElement("NVTD");
            writer.WriteAttributeString("TRID", data.TypeRId.ToString());

            writer.WriteAttributeString("DVCF", EnumConverter.ToString(data.DefaultValue.ConstantFormat));

            // DVCFF appears only for nonzero flags; zero flags write no attribute at all.
            if (data.DefaultValue.ConstantFormatFlags != 0)
            {
                writer.WriteAttributeString("DVCFF", ((int)data.DefaultValue.ConstantFormatFlags).ToString());
            }

            writer.WriteAttributeString("SDVN", data.SourceDefaultValue);

            writer.WriteAttributeString("AQ", data.AccessQualifier.ToString());

            // The literal is built from the init info together with its value string.
            var defaultValue = IdentManagerInternalHelper.CodeLiteralConstant
                                                             .FromIInitInfo(data.DefaultValue,
                                                                            data.DefaultValue.ValueString);

            // DV is written inside the still-open NVTD element, where the reader finds it by
            // stepping to the next element.
            defaultValue.WriteToStorage("DV", writer);

            // Closes NVTD after its DV child.
            writer.WriteEndElement();
        }

        #endregion IIdentXmlStorageWriter

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly NamedValueTypeIdentXmlStorageWriter_V19 Instance = new NamedValueTypeIdentXmlStorageWriter_V19();

        #endregion ISingleton Member
    }
}
