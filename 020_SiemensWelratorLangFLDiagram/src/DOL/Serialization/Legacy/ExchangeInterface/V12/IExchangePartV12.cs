/*
 * Builder for a V12 part box in which each Add call records one property and returns a bool
 * status. Besides UId, gate, ENO, comment, layer, equation and view data, template variables are
 * described separately by cardinality, by operation and by a type with an auto flag, and negation
 * or invisibility is set per pin name.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12
{
    internal interface IExchangePartV12
    {
        bool AddUId(int uId);
        bool AddGate(string gate);
        bool AddDisableENO(bool disableENO);

        bool AddCommentId(int commentId);
        bool AddCommentString(string comment);

        bool AddLayer(ElementLayer layer);

        /// <summary>
        /// Template data is keyed by variable name, so one part can carry several template
        /// variables.
        /// </summary>
        bool AddTemplateCardinality(string variableName, int cardinality);

        bool AddTemplateOperation(string variableName, string operation);

        bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto);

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

        bool AddNegationForConnection(string pinName);
        /// <summary>
        /// Set isInvisibleFlag
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        bool AddInvisibleForConnection(string pinName);
    }
}
