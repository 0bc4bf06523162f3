/*
 * Write side of a wire. Besides the uid and the power line flag, it has one Add method for each
 * connection target: a reference UId, a part pin, a call part parameter pin, or a kind-based or
 * name-based call part parameter given by direction and part id.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	internal interface IExchangeWireLibraryElementCallConverter
	{
		bool AddUid(int uId);

		bool AddIsPowerLine(bool isPowerLine);

		bool AddConnectionToReference(int referenceUid);

		bool AddConnectionToPart(string pinName, int partUid, int commentId);

		bool AddConnectionToCallPartParameter(string pinName, int partUid, int commentId);

		bool AddConnection(ParameterKind kind, ParameterDirection direction, int PartId);

		bool AddNameConnection(string name, ParameterDirection direction, int PartId);
	}
}
