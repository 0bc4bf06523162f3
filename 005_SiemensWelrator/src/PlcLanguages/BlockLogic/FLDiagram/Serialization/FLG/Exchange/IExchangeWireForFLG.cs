/*
 * Wire adapter: connection adders attach endpoints, either a reference by UId or a named pin on a
 * part or call parameter; comment strings default to null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    public interface IExchangeWireForFLG
    {
        bool AddUId(int uId);
        bool AddIsPowerline(bool isPowerline);
        bool AddConnectionToReference(int referenceUId);
        bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null);
        bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null);
        bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
    }
}
