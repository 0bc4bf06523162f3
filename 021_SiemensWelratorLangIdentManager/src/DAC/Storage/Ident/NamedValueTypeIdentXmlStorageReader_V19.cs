/*
 * Rebuilds a named value type ident from its XML storage form. LoadData reads the stored layers in
 * written order: ident data, then operand data with its type through the serializer, then the NVTD
 * element with its default value. Each layer's temporary data wraps the one before, and the
 * outermost becomes the ident object. All steps share the one XmlReader from the requirements, so
 * each must leave it on the element the next step checks for. One instance is exposed through
 * Instance.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.Exceptions;
using Siemens.Welrator.PlcLanguages.SwTarget.Internal.Toolbox;
using Siemens.Welrator.PlcLanguages.Toolbox.DotNet.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class NamedValueTypeIdentXmlStorageReader_V19 : OperandXmlStorageReader_V15
    {
        #region Construction

        /// <summary>
        ///     Constructor
        /// </summary>
        protected NamedValueTypeIdentXmlStorageReader_V19()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageReader

        /// <copydoc cref="IIdentXmlStorageReader.LoadData(IRequiredDataAndServicesForLoad)" />
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // The operand and NVTD loaders check the current element name and throw
            // IdentStorageManagerException on a mismatch, so these calls must follow the stored
            // element order.
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);
            TempOperandData tempOperandData = LoadTempOperandData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer);

            TempNamedValueTypeIdentData tempData = LoadTempNamedValueTypeIdentData(requirements.XmlReader, tempOperandData, requirements.ParseConstants);
            return new DOL.IdentBl.NamedValueTypeIdent(tempData);
        }

        #endregion IIdentXmlStorageReader

        #region Private functions

        /// <summary>
        ///     Loads all temporary data for a named value type ident.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="tempOperandData">Temporary operand data.</param>
        /// <param name="parseConstants">The parse constants.</param>
        private TempNamedValueTypeIdentData LoadTempNamedValueTypeIdentData(XmlReader reader, TempOperandData tempOperandData, IParseConstants parseConstants)
        {
            // The operand loader's final step to the next element must have left the reader on
            // NVTD.
            if (reader.Name != "NVTD")
            {
                throw new IdentStorageManagerException("NamedValueTypeIdent: reader not on NVTD element");
            }

            uint typeRId = reader.ParseUIntAttribute("TRID");
            // The default value's constant format and flags are stored as attributes next to it
            // and are needed below to turn the literal back into an init info.
            ConstantValueHandling.Format constantFormat = reader.ParseEnum<ConstantValueHandling.Format>("DVCF");
            // The writer leaves DVCFF out when the flags are zero, so this attribute can be
            // missing; the parsed int is cast straight to the flags enum.
            ConstantValueHandling.FormatFlags constantFormatFlags = (ConstantValueHandling.FormatFlags)reader.ParseIntAttribute("DVCFF", isSigned: false);
            string sourceDefaultValueName = reader.ParseStringAttribute("SDVN");

            // Public is passed as the default value for the AQ enum.
            UnitElementAccess accessQualifier = reader.ParseEnum("AQ", UnitElementAccess.Public);

            // The default value is a child element, so the reader steps from the NVTD start tag to
            // DV before reading it.
            ReadToNextElement(reader);
            if (reader.Name != "DV")
            {
                throw new IdentStorageManagerException("NamedValueTypeIdent: reader not on DV element");
            }

            IdentManagerInternalHelper.CodeLiteralConstant codeLiteralConstant = IdentManagerInternalHelper.CodeLiteralConstant.ReadFromStorage(reader);

            // Combines the stored literal with the format, flags and parse constants read above to
            // produce the default value.
            IInitInfo defaultValue = codeLiteralConstant.ToInitInfo(constantFormatFlags, constantFormat, parseConstants);

            // Wraps the operand data, so the result carries the ident, operand and named value
            // type layers together.
            return IdentModelDataProvider.CreateTempNamedValueTypeIdentData(typeRId, defaultValue, sourceDefaultValueName, accessQualifier, tempOperandData);
        }

        #endregion Private functions

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly NamedValueTypeIdentXmlStorageReader_V19 Instance = new NamedValueTypeIdentXmlStorageReader_V19();

        #endregion ISingleton Member
    }
}
