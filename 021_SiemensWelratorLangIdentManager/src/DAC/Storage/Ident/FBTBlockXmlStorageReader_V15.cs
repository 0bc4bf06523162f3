using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage reader class for a FBTBlock
    /// </summary>
    internal class FBTBlockXmlStorageReader_V15 : TypeOperandXmlStorageReader_V15
    {
        static public readonly FBTBlockXmlStorageReader_V15 Instance = new FBTBlockXmlStorageReader_V15();

        private FBTBlockXmlStorageReader_V15()
        { }
        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>ident instance</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Steps must follow the written order; FBT is the last element, after the type operand
            // data.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempTypeOperandData typeOperandData = this.LoadTypeOperandData(requirements.XmlReader, operandData, requirements.FixedIndexLinkCollectionService);
            TempFBTBlockData fbTBlockData = LoadTempFBTBlockData(requirements.XmlReader, typeOperandData);

            return new FBTBlock(fbTBlockData);
        }

        /// <summary>
        /// loads temp fb-block data from xml content
        /// </summary>
        /// <param name="reader">current xml content reader</param>
        /// <param name="tempTypeOperandData">temp operand data from previous extracted xml content</param>
        /// <returns>initialized temp fb-block data object</returns>
        protected TempFBTBlockData LoadTempFBTBlockData(XmlReader reader, TempTypeOperandData tempTypeOperandData)
        {
            // FBT carries no attributes; the name check alone confirms the reader is in position.
            if (reader.Name != ("FBT"))
                throw new IdentStorageManagerException("DataTypeBlock: reader not on DataTypeBlock element");

            // The block adds no fields of its own and wraps the type operand data only.
            TempFBTBlockData tempFBTBlockData = new TempFBTBlockData(tempTypeOperandData);

            // Steps past the empty FBT element.
            ReadToNextElement(reader);
            return tempFBTBlockData;
        }
    }
}
