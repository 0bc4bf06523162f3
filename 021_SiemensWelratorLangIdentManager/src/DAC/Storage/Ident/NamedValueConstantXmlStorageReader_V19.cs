/*
 * Rebuilds a named-value constant from XML. The ident, operand and constant stages run in order on
 * the shared forward-only reader, each wrapping the previous stage's temporary data. The NVCD
 * stage then reads the value type name and its type reference id and has IdentModelDataProvider
 * build the temporary data, which NamedValueIdent wraps.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class NamedValueConstantXmlStorageReader_V19: ConstantXmlStorageReader_V15
    {
        /// <summary>
        /// Single shared instance; the protected constructor still lets subclasses be created.
        /// </summary>
        public static readonly NamedValueConstantXmlStorageReader_V19 Instance = new NamedValueConstantXmlStorageReader_V19();

        protected NamedValueConstantXmlStorageReader_V19() { }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData temporaryIdentData = LoadTempIdentData(requirements.XmlReader);
            TempOperandData temporaryOperandData = LoadTempOperandData(requirements.XmlReader, temporaryIdentData, requirements.ImTypeStringSerializer);
            // The ParseConstants flag from the requirements is handed on to the constant stage
            // unchanged.
            var tempConstData = LoadTempConstantData(requirements.XmlReader, temporaryOperandData, requirements.ParseConstants);
            return new NamedValueIdent(LoadTempNamedValueConstantData(requirements.XmlReader, tempConstData));
        }

        private TempNamedValueConstantData LoadTempNamedValueConstantData(XmlReader reader, TempConstantData tempConstData)
        {
            // The constant stage must leave the reader on the NVCD element; if it does not,
            // loading stops here with an exception.
            if (reader.Name != "NVCD")
            {
                throw new IdentStorageManagerException("NamedValueConstant: reader not on NVCD element");
            }
            reader.ParseStringAttribute("NV");
            var nvType = reader.ParseStringAttribute("NVT");
            var nvTypeRefId = reader.ParseIntAttribute("NVTRID", 0, false);

            // The temporary data is created by IdentModelDataProvider, with the constant data as
            // the wrapped parent.
            return IdentModelDataProvider.CreateTempNamedValueConstantData(nvType, nvTypeRefId, tempConstData);
        }
    }
}
