/*
 * Acts as a factory for the creators a text-LAD import uses to write parts, labels, references,
 * wires, call parts and instruction parts into an exchange network. Each call returns a new
 * creator bound to the given network writer. The wire, call part and instruction part creators
 * also receive the FLD net.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    internal class TextLadElementProvider : ITextLadElementProvider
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
            // WiresCreator uses the net to draw a fresh UId for every wire it adds.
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
    }
}
