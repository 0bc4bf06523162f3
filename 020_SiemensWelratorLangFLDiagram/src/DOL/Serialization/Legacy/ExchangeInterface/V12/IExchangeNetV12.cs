/*
 * Builder for one V12 net with the same members as the V11 net builder, but returning V12 element
 * builders, so its parts describe templates by cardinality, operation and type instead of V11
 * integer or string values.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12
{
    internal interface IExchangeNetV12
    {
        bool AddName(string name);
        bool AddLang(ProgrammingLanguage language);
        bool AddRouted(bool routed);
        bool AddRefId(int refId);
        bool AddUId(int uId);

        IExchangeReferenceV12 AddLabel();
        IExchangePartV12 AddPart();
        IExchangeCallPartV12 AddCallPart();
        IExchangeInstructionPartV12 AddInstructionPart();
        IExchangeReferenceV12 AddReference();
        IExchangeWireV12 AddWire();
    }
}
