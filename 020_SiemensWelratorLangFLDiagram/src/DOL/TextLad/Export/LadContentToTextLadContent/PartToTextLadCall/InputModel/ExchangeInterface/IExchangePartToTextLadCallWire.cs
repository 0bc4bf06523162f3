/*
 * Fills one wire with its UId and whether it is the power line. Each endpoint is given as a
 * reference UId, a part pin, or a call part parameter pin with its part UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartToTextLadCallWire
    {
        bool AddUId(int uId);

        bool AddIsPowerline(bool isPowerline);

        bool AddConnectionToReference(int referenceUId);

        bool AddConnectionToPart(string pinName, int partUId);

        bool AddConnectionToCallPartParameter(string pinName, int partUId);
    }
}
