using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11
{
	/// <summary>
	/// Wire in the V11 exchange format. It connects references and part pins.
	/// </summary>
	internal interface IExchangeWireV11
	{
		bool AddUId(int uId);
		/// <summary>
		/// Marks the wire as the power line.
		/// </summary>
		bool AddIsPowerline(bool isPowerline);
		/// <summary>
		/// The referenceUId must be the UId of a reference in the same net.
		/// </summary>
		bool AddConnectionToReference(int referenceUId);
		/// <summary>
		/// The partUId must match a part in the same net. The comment text is optional and may be
		/// null.
		/// </summary>
		bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null);
		/// <summary>
		/// Use this instead of AddConnectionToPart for parameter pins of call parts.
		/// </summary>
		bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null);
		/// <summary>
		/// Add ViewInformation to wire
		/// </summary>
		/// <param name="start"></param>
		/// <param name="heigth"></param>
		/// <param name="width"></param>
		/// <param name="xpos"></param>
		/// <param name="ypos"></param>
		/// <returns></returns>
		bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
		/// <summary>
		/// The layer may later be corrected by the RepairLayer step.
		/// </summary>
		bool AddLayer(ElementLayer layer);
    }
}
