/*
 * Factory for the creators and the visitor used while importing a text FLD network. Each method
 * returns a new instance, bound to the given network writer and, for wire, call part and
 * instruction part creators, also to the FLD net. Creators made from the same writer therefore act
 * on the same network output.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
    using Siemens.Welrator.Lang.DBE;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class TextFldElementProvider : ITextFldElementProvider
    {
        public IPartsCreator CreatePartsCreator(IExchangeNetCurrent networkWriter)
        {
            return new PartsCreator(networkWriter);
        }

        public ILabelsCreator CreateLabelsCreator(IExchangeNetCurrent networkWriter)
        {
            return new LabelsCreator(networkWriter);
        }

        public IReferencesCreator CreateReferencesCreator(IExchangeNetCurrent networkWriter)
        {
            return new ReferencesCreator(networkWriter);
        }

        public IWiresCreator CreateWiresCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet)
        {
            return new WiresCreator(networkWriter, fldNet);
        }

        public ICallPartsCreator CreateCallPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet)
        {
            return new CallPartsCreator(networkWriter, fldNet);
        }

        public IInstructionPartsCreator CreateInstructionPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet)
        {
            return new InstructionPartsCreator(networkWriter, fldNet);
        }

        /// <summary>
        /// Unlike the other methods this takes no network writer directly; the visitor is built
        /// from the creator context, compile unit and multilingual texts.
        /// </summary>
        public INetworkElementVisitor CreateNetworkElementVisitor(
            INetworkElementsCreatorContext networkElementsCreatorContext, 
            ICompileUnit compileUnit, 
            MultiLingualTexts multiLingualText)
        {
            return new NetworkElementsCreationVisitor(networkElementsCreatorContext, compileUnit, multiLingualText);
        }
    }
}
