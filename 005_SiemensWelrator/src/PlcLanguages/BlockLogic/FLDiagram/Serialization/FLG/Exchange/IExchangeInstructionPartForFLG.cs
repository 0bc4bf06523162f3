/*
 * Adds instruction-only data to a part: an instance reference adapter, an instruction ident ref
 * id, and EN/ENO pin display.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    public interface IExchangeInstructionPartForFLG : IExchangePartForFLG
    {
        IExchangeReferenceForFLG AddInstanceReference();
        bool AddInstructionIdentRefId(int refId);
        bool AddEn(bool isEnPinDisplayed);
        bool AddEno(bool isEnoPinDisplayed);

    }
}
