using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11
{
    /// <summary>
    /// Base of V11 part exchange objects. Each Add method returns false when the value is rejected.
    /// </summary>
    internal interface IExchangePartV11
	{
		bool AddUId(int uId);
		bool AddGate(string gate);

		/// <summary>
		/// The comment can be given as an id or as a text.
		/// </summary>
		bool AddCommentId(int commentId);
		bool AddCommentString(string comment);

		/// <summary>
		/// The layer may later be corrected by the RepairLayer step.
		/// </summary>
		bool AddLayer(ElementLayer layer);

        bool AddDisableENO(bool disableENO);

        /// <summary>
        /// A template value can be given as an int or as a string.
        /// TemplateVariableValueDefinedMoreThanOnce suggests each variable should be set only once.
        /// </summary>
        bool AddTemplate(string variableName, int intValue);
        bool AddTemplate(string variableName, string stringValue);

        /// <summary>
        /// Binds a template operation to a pin.
        /// </summary>
        bool AddTemplateOperation(string name, string pinName);

        /// <summary>
        /// The valid flag is stored with the equation text.
        /// </summary>
        bool AddEquation(bool valid, string equation);

        /// <summary>
        /// Add ViewInformation to part
        /// </summary>
        /// <param name="start"></param>
        /// <param name="heigth"></param>
        /// <param name="width"></param>
        /// <param name="xpos"></param>
        /// <param name="ypos"></param>
        /// <returns></returns>
        bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
        /// <summary>
        /// Pins are addressed by name. Pin names may later be adjusted by UpdateConnectionName.
        /// </summary>
        bool AddNegationForConnection(string pinName);
        /// <summary>
        /// Set isInvisibleFlag
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        bool AddInvisibleForConnection(string pinName);
    }
}
