using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton storage reader class for a DepDBBlock
    /// </summary>
    internal class DepDBBlockXmlStorageReader_V15 : DBBlockXmlStorageReader_V15
    {
        /// <summary>
        /// Single shared instance; the private constructor keeps it the only one.
        /// </summary>
        static public readonly DepDBBlockXmlStorageReader_V15 Instance = new DepDBBlockXmlStorageReader_V15();
        private DepDBBlockXmlStorageReader_V15()
        { }

        /// <summary>
        /// loads current ident instance data from the current xml content
        /// </summary>
        /// <param name="requirements">required data and services see: <see cref="IRequiredDataAndServicesForLoad" /></param>
        /// <returns>ident instance</returns>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            // Each load step reads its own element and leaves the reader on the next one, so the
            // order ident, operand, type operand, DB block must match the order the writer
            // emitted; swapping two calls makes the next step see the wrong element name.
            TempIdentData identData = this.LoadTempIdentData(requirements.XmlReader);
            TempOperandData operandData = this.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
            TempTypeOperandData typeOperandData = this.LoadTypeOperandData(requirements.XmlReader, operandData, requirements.FixedIndexLinkCollectionService);
            TempDBBlockData dbBlockData = LoadTempDBBlockData(requirements.XmlReader, typeOperandData);

            // The finished temp data chain is handed whole to the DepDBBlock, which is built only
            // after every element has been read.
            return new DepDBBlock(dbBlockData);
        }
    }
}
