/*
 * Instruction-box additions to the V11 part builder: instance reference, instruction ident
 * reference, EN/ENO pin display and a name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11
{
    interface IExchangeInstructionPartV11 : IExchangePartV11
    {
        IExchangeReferenceV11 AddInstanceReference();

        bool AddInstructionIdentRefId(int refId);

        bool AddEn(bool isEnPinDisplayed);

        bool AddEno(bool isEnoPinDisplayed);

        bool AddName(string displayString);
    }
}
