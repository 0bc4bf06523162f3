/*
 * Declares a wire holding its UId, powerline flag, layer and view info. It gathers endpoints,
 * which are references by UId or pins on parts and on call part parameters.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangeWireV14
	{
		bool AddUId(int uId);
		bool AddIsPowerline(bool isPowerline);
		bool AddConnectionToReference(int referenceUId);
		/// <summary>
		/// commentString defaults to null, so a connection needs only a comment id.
		/// </summary>
		bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null);
		bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null);
		bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
		bool AddLayer(ElementLayer layer);
	}
}
