/*
 * Declares the attributes of an exchanged V14 part, each set through a bool-returning Add call:
 * UId, gate, ENO disabling, comment id or string, layer, template data, equation, view info and
 * per-pin negation or invisibility.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14
{
	internal interface IExchangePartV14
	{
		bool AddUId(int uId);
		bool AddGate(string gate);
		bool AddDisableENO(bool disableENO);
		bool AddCommentId(int commentId);
		bool AddCommentString(string comment);
		bool AddLayer(ElementLayer layer);
		/// <summary>
		/// Each of the three template members keys its value by variableName, so one part can hold
		/// data for several template variables.
		/// </summary>
		bool AddTemplateCardinality(string variableName, int cardinality);
		bool AddTemplateOperation(string variableName, string operation);
		bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto);
		bool AddEquation(bool valid, string equation);
		/// <summary>
		/// Takes a start flag with the height, width and x and y position in a single call.
		/// </summary>
		bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
		bool AddNegationForConnection(string pinName);
		bool AddInvisibleForConnection(string pinName);
	}
}
