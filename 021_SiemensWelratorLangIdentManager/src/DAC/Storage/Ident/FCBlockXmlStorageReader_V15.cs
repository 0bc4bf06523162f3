using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage reader class for a FCBlock
    /// </summary>
    internal class FCBlockXmlStorageReader_V15 : CodeBlockOperandXmlStorageReader_V15
    {
        static public readonly FCBlockXmlStorageReader_V15 Instance = new FCBlockXmlStorageReader_V15();

        private FCBlockXmlStorageReader_V15()
        { }

        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>ident instance</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Operand data here is read with the type string serializer; the function block has no
            // element of its own beyond the code block data.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempTypeOperandData typeOperandData = this.LoadTypeOperandData(requirements.XmlReader, operandData, requirements.FixedIndexLinkCollectionService);

            // The code block data step is the last read and builds the block directly.
            return new FCBlock(LoadCodeBlockOperandData(requirements.XmlReader, typeOperandData));
        }
    }
}
