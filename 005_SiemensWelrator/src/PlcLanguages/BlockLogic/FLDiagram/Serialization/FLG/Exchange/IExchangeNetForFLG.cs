/*
 * Scalar adders set the net's name, language, routing, RefId and UId; each element adder returns a
 * fresh adapter that the caller fills for one label, part, call, instruction, reference or wire.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    /// <summary>
    /// encapsulate a FlgNet XML element
    /// </summary>
    public interface IExchangeNetForFLG
    {
        bool AddName(string name);
        bool AddLang( ProgrammingLanguage language);
        bool AddRouted(bool routed);

        bool AddRefId(int refId);
        bool AddUId(int uId);

        //our targets
        IExchangeReferenceForFLG AddLabel();
        IExchangePartForFLG AddPart();
        IExchangeCallPartForFLG AddCallPart();
        IExchangeInstructionPartForFLG AddInstructionPart();
        IExchangeReferenceForFLG AddReference();
        IExchangeWireForFLG AddWire();

    }
}
