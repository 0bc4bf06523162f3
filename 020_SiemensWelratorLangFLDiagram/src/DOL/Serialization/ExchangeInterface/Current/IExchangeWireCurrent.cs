/*
 * Declares a wire that records its UId, powerline flag, layer and view info, and collects its
 * endpoints: references given by UId, or pins on parts and call part parameters.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
	internal interface IExchangeWireCurrent
	{
		bool AddUId(int uId);
		bool AddIsPowerline(bool isPowerline);
		bool AddConnectionToReference(int referenceUId);
		/// <summary>
		/// commentString defaults to null, so a connection can be added with only a comment id.
		/// </summary>
		bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null);
		bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null);
		bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
		bool AddLayer(ElementLayer layer);
	}
}
