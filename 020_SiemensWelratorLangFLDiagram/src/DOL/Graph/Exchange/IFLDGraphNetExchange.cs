/*
 * Builder tree for filling FLD content from graph data. IExchangeGraphToFLDContent adds nets and
 * has a Done call. Each net takes its name, language, routing flag and ids, then opens builders
 * for parts, call parts, instruction parts, references, a label and wires. Call and instruction
 * parts extend the plain part builder with instance references and ident ref ids. Most Add methods
 * return a bool success flag; those that open a child element return that child's builder instead.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph.Exchange
{
    public interface IExchangeCallPartGraph : IExchangePartGraph
    {
        bool AddBlockInterfaceInfoIdentRefId(int refId);

        IExchangeReferenceGraph AddCalleeReference();

        IExchangeReferenceGraph AddInstanceReference();

        //parameter connection infos
        bool AddNegationForParameterConnection(string pinName);

        bool AddInvisibleForParameterConnection(string pinName);
    }

    public interface IExchangeGraphToFLDContent
    {
        IExchangeNetGraph AddNet();

        bool Done();
    }

    public interface IExchangeInstructionPartGraph : IExchangePartGraph
    {
        IExchangeReferenceGraph AddInstanceReference();

        bool AddInstructionIdentRefId(int refId);

        /// <summary>
        /// The bool says whether the EN pin is displayed; AddEno takes the same flag for ENO.
        /// </summary>
        bool AddEn(bool isEnPinDisplayed);

        bool AddEno(bool isEnoPinDisplayed);
    }

    public interface IExchangeNetGraph
    {
        bool AddName(string name);

        bool AddLang(ProgrammingLanguage language);

        bool AddRouted(bool routed);

        bool AddRefId(int refId);

        bool AddUId(int uId);

        IExchangeReferenceGraph AddLabel();

        IExchangePartGraph AddPart();

        IExchangeCallPartGraph AddCallPart();

        IExchangeInstructionPartGraph AddInstructionPart();

        IExchangeReferenceGraph AddReference();

        IExchangeWireGraph AddWire();
    }

    public interface IExchangePartGraph
    {
        bool AddUId(int uId);

        bool AddGate(string gate);

        bool AddDisableENO(bool disableENO);

        bool AddCommentId(int commentId);

        bool AddLayer(ElementLayer layer);

        bool AddTemplateCardinality(string variableName, int cardinality);

        bool AddTemplateOperation(string variableName, string operation);

        bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto);

        bool AddEquation(bool valid, string equation);

        /// <summary>
        /// Takes a start flag plus height, width and x and y position; wires take the same five
        /// values.
        /// </summary>
        bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);

        //connection infos
        bool AddNegationForConnection(string pinName);

        bool AddInvisibleForConnection(string pinName);
    }

    public interface IExchangeReferenceGraph
    {
        bool AddUId(int uId);

        bool AddIdentRefId(int refId);

        bool AddDisplayName(string displayString);

        bool AddConversionType(ConversionType conversionType);

        bool AddLayer(ElementLayer layer);
    }

    public interface IExchangeWireGraph
    {
        bool AddUId(int uId);

        bool AddIsPowerline(bool isPowerline);

        /// <summary>
        /// A wire joins references by UId and parts by pin name plus part UId, so those UIds must
        /// match the ones given to each element's AddUId.
        /// </summary>
        bool AddConnectionToReference(int referenceUId);

        /// <summary>
        /// commentString defaults to null, so a caller can pass only the comment id.
        /// </summary>
        bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null);

        bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null);


        bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);

        bool AddLayer(ElementLayer layer);
    }
}
