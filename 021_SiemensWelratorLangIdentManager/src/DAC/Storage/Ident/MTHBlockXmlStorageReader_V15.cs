/*
 * Rebuilds an MTHBlock from XML by chaining the inherited ident, operand, type-operand and
 * code-block-operand stages on one forward-only reader, each stage wrapping the previous stage's
 * temporary data. From the same requirements object, the operand stage gets the type string
 * serializer and the type-operand stage gets the fixed index link collection service.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class MTHBlockXmlStorageReader_V15 : CodeBlockOperandXmlStorageReader_V15
    {
        public static readonly MTHBlockXmlStorageReader_V15 Instance = new MTHBlockXmlStorageReader_V15();

        /// <summary>
        /// The private constructor makes Instance the only way to obtain a reader of this class.
        /// </summary>
        private MTHBlockXmlStorageReader_V15() { }


        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            var iData = LoadTempIdentData(requirements.XmlReader);
            var opData = LoadTempOperandData(requirements.XmlReader, iData, requirements.ImTypeStringSerializer);
            var typeOpData = LoadTypeOperandData(requirements.XmlReader, opData, requirements.FixedIndexLinkCollectionService);
            return new MTHBlock(LoadCodeBlockOperandData(requirements.XmlReader, typeOpData));
        }
    }
}
