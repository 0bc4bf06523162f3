/*
 * Rebuilds a local constant from XML by running the inherited ident, operand and constant stages
 * and then its own LCD stage, each stage wrapping the temporary data returned by the one before
 * it. The operand stage also receives the type string serializer from the requirements. All stages
 * share one forward-only XmlReader, so they must run in this order, which is the order in which
 * the matching writer emits the elements.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class LocalConstantXmlStorageReader_V15 : ConstantXmlStorageReader_V15
    {
        /// <summary>
        /// Single shared instance; the protected constructor still lets subclasses be created.
        /// </summary>
        public static readonly LocalConstantXmlStorageReader_V15 Instance = new LocalConstantXmlStorageReader_V15();

        protected LocalConstantXmlStorageReader_V15() { }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            var iData = LoadTempIdentData(requirements.XmlReader);
            var opData = LoadTempOperandData(requirements.XmlReader, iData, requirements.ImTypeStringSerializer);
            // The ParseConstants flag from the requirements is handed on to the constant stage
            // unchanged.
            var cData = LoadTempConstantData(requirements.XmlReader, opData, requirements.ParseConstants);
            return new LocalConstant(LoadTempLocalConstantData(requirements.XmlReader, cData));
        }

        private TempLocalConstantData LoadTempLocalConstantData(XmlReader reader, TempConstantData tempConstData)
        {
            // The constant stage must leave the reader on the LCD element; if it does not, loading
            // stops here with an exception.
            if (reader.Name != "LCD")
            {
                throw new IdentStorageManagerException("LocalConstant: reader not on LCD element");
            }
            string str = reader["MID"];
            // An absent MID attribute (the XmlReader indexer then returns null) or an empty one
            // both give an empty id path; any other text is parsed by MemberID.
            var tempLocalConstData = new TempLocalConstantData(string.IsNullOrEmpty(str) ? new uint[0] : new MemberID(str).IdPathArray, tempConstData);
            // Moves past the LCD element so the caller finds the reader on whatever element
            // follows.
            ReadToNextElement(reader);
            return tempLocalConstData;
        }
    }
}
