/*
 * Builds the creators that write parsed network elements through an exchange network writer; the
 * wire, call part and instruction part creators also receive the FLD net.
 */
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface ITextFldElementProvider
    {
        /// <summary>
        /// The context carries the label, part, call part, instruction part and reference creators,
        /// so those are created before the visitor; the wires creator is not part of it.
        /// </summary>
        INetworkElementVisitor CreateNetworkElementVisitor(INetworkElementsCreatorContext networkElementsCreatorContext, ICompileUnit compileUnit, MultiLingualTexts multiLingualText);

        IPartsCreator CreatePartsCreator(IExchangeNetCurrent networkWriter);

        ILabelsCreator CreateLabelsCreator(IExchangeNetCurrent networkWriter);

        IReferencesCreator CreateReferencesCreator(IExchangeNetCurrent networkWriter);

        IWiresCreator CreateWiresCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet);

        ICallPartsCreator CreateCallPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet);

        IInstructionPartsCreator CreateInstructionPartsCreator(IExchangeNetCurrent networkWriter, IFLDNet fldNet);
    }
}
