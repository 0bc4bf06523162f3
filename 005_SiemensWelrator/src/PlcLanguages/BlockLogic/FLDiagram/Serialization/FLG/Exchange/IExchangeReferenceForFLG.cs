/*
 * Filled for labels, references, callees and instances: UId, ident ref id, display name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    public interface IExchangeReferenceForFLG
    {
        bool AddUId(int uId);
        bool AddIdentRefId(int refId);
        bool AddDisplayName(string displayString);
    }
}
