/*
 * Declares the factory that the library-element-call conversion gets its objects from. It produces
 * converter elements that pair an exchange side with an access side, input data records for
 * equations, templates, parameters and connections, output records for nets, call parts and wires,
 * an LRef converter for one net, and a flush object. The interface fixes only the argument lists
 * and result types, and implementations decide how each object is built.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface ILibraryElementCallConverterFactory
    {
        /// <summary>
        /// The Access side of the returned element has the INetLibraryElementCallData type that
        /// CreateLRefConverter takes as its argument.
        /// </summary>
        IFldElement<IExchangeNetLibraryElementCallConvertor, INetLibraryElementCallData> CreateNet();

        /// <summary>
        /// Both this method and CreateReferenceLibraryElementCallConverter return the same exchange
        /// and data types, so at this level the two differ only in name.
        /// </summary>
        IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData> CreateNetworkLabelLibraryElementCallConverter();

        IFldElement<IExchangeTextLadCallPartLibraryElementCallConverter, ITextLadCallPartLibraryElementCallData> CreateTextLadCallPartLibraryElementCallConverter();

        IFldElement<IExchangeInstructionPartLibraryElementCallConverter, IInstructionPartLibraryElementCallData> CreateInstructionPartLibraryElementCallConverter();

        IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData> CreateReferenceLibraryElementCallConverter();

        IFldElement<IExchangeCallPartReferenceLibraryElementCallConverter, ICallPartReferenceLibraryElementCallData> CreateCallPartReferenceLibraryElementCallConverter();

        IFldElement<IExchangeWireLibraryElementCallConverter, IWireLibraryElementCallData> CreateWireLibraryElementCallConverter();

        IEquationData CreateEquation(bool valid, string equation);

        ITemplateCardinalityData CreateTemplateCardinality(string variableName, int cardinality);

        ITemplateOperationData CreateTemplateOperation(string variableName, string operation);

        ITemplateTypeData CreateTemplateType(string variableName, ISplSwType splSwType, bool isAuto);

        INegationData CreateNegation(string pinName);

        ITemplateValueData CreateTemplateValue(string key, string value, string type);

        /// <summary>
        /// Two overloads build a call parameter. This one identifies the parameter by name and the
        /// next by ParameterKind, and both take a direction, an operand text and a negation flag.
        /// </summary>
        ICallParameterData CreateCallParameter(string name, ParameterDirection direction, string operand, bool negated);
        
        ICallParameterData CreateCallParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated);

        /// <summary>
        /// This name-based pair matches the ParameterKind-based pair
        /// CreateTextLadCallPartConnection and CreateConnectionOutputData, which have the same
        /// result types.
        /// </summary>
        ITextLadCallPartConnectionData CreateNameConnection(string name, ParameterDirection direction, int partUId);

        ITextLadCallPartConnectionOutputData CreateNameConnectionOutputData(string name, ParameterDirection direction, int partUId);

        /// <summary>
        /// Takes the same arguments and returns the same type as CreateCallPartParameterConnection,
        /// so callers choose between the two only by method name.
        /// </summary>
        IPartConnectionData CreatePartConnection(string pinName, int partUid, int commentId);

        IPartConnectionData CreateCallPartParameterConnection(string pinName, int partUid, int commentId);

        IConnectionBaseData CreateReferenceConnection(int referenceUId);

        ITextLadCallPartConnectionData CreateTextLadCallPartConnection(ParameterKind kind, ParameterDirection direction, int partUid);

        ILRefConverter CreateLRefConverter(INetLibraryElementCallData netToConvert);

        ITextLadCallPartConnectionOutputData CreateConnectionOutputData(ParameterKind kind, ParameterDirection direction, int partUid);

        INetLibraryElementCallOutputData CreateNetLibraryElementCallOutputData();
        
        /// <summary>
        /// When the caller omits the type argument it defaults to an empty string, while
        /// CreateTemplateValue requires all three arguments.
        /// </summary>
        ITemplateValueData CreateTemplateValueOutputData(string key, string value, string type ="");
        
        ITextLadCallPartLibraryElementCallOutputData CreateTextLadCallOutputData();

        IWireLibraryElementCallOutputData CreateWireOutputData();

        /// <summary>
        /// Returns the concrete LibraryElementCallConverterFlush class rather than an interface, so
        /// callers depend on that class directly.
        /// </summary>
        LibraryElementCallConverterFlush CreateFlush();
    }

    /// <summary>
    /// This interface has the same name and member as the IPurgeDataTextLad in the
    /// ORefToOperandString DataInterface namespace, but the two are distinct types, and
    /// implementing one does not implement the other.
    /// </summary>
    internal interface IPurgeDataTextLad
    {
        bool Purge();
    }
}
