using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage reader class for a FBBlock
    /// </summary>
    internal class FBBlockXmlStorageReader_V15 : CodeBlockOperandXmlStorageReader_V15
    {
        static public readonly FBBlockXmlStorageReader_V15 Instance = new FBBlockXmlStorageReader_V15();

        private FBBlockXmlStorageReader_V15()
        { }

        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>ident instance</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Operand data here is read with the type string serializer; the steps must stay in
            // written order, ending with the FBBD element.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempTypeOperandData typeOperandData = this.LoadTypeOperandData(requirements.XmlReader, operandData, requirements.FixedIndexLinkCollectionService);
            TempCodeBlockOperandData temCodeBlockOperandData = LoadCodeBlockOperandData(requirements.XmlReader, typeOperandData);
            TempFBBlockData fbBlockData = LoadFbBlockData(requirements.XmlReader, temCodeBlockOperandData);

            return new FBBlock(fbBlockData);
        }

        /// <summary>
        /// loads temp fb-block data from xml content
        /// </summary>
        /// <param name="reader">current xml content reader</param>
        /// <param name="tod">temp operand data from previous extracted xml content</param>
        /// <returns>initialized temp fb-block data object</returns>
        /// <exception cref="IdentStorageManagerException"></exception>
        private TempFBBlockData LoadFbBlockData(XmlReader reader, TempCodeBlockOperandData tod)
        {
            // Throws when an earlier step did not leave the reader on FBBD.
            if (reader.Name != ("FBBD"))
                throw new IdentStorageManagerException("reader not on FBBD element");

            // IM holds the interface modification time written in UTC by the writer; unlike the
            // other element readers this step does not move the reader past FBBD.
            return new TempFBBlockData(ParseAttribute_DateTime(reader, "IM"), tod);
        }
    }
}
