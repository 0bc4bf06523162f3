/*
 * Declares the factory that the user block call conversion draws all its objects from. One group
 * of creators returns IFldElement values whose two type arguments pair an exchange interface with
 * the matching data interface, for nets, network labels, references, text LAD call parts, call
 * parts, instruction parts and wires. A second group builds small data objects from plain values:
 * equations, template settings, negations, call parameters and several connection kinds. The rest
 * creates a CREF converter from net data, output records for nets, text LAD call parts, wires and
 * connections, and a flush object.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;
	using OutputDI = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.Converter.Interface;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl;

	interface IUserBlockCallConverterFactory
	{
		// Create

		IFldElement<IExchangeNetUserBlockCallConverter, INetUserBlockCallData> CreateNet();
		/// <summary>
		/// Network labels use the same exchange and data types as references, so a label is built
		/// like any other reference element.
		/// </summary>
		IFldElement<IExchangeReferenceUserBlockCallConverter, IReferenceUserBlockData> CreateNetworkLabelUserBlockCallConverter();
		IFldElement<IExchangeTextLadCallPartUserBlockCallConverter, ITextLadCallPartUserBlockCallData> CreateTextLadCallPartUserBlockCallConverter();
		IFldElement<IExchangeCallPartUserBlockCallConverter, ICallPartUserBlockCallData> CreateCallPartUserBlockCallConverter();
		IFldElement<IExchangeInstructionPartUserBlockCallConverter, IInstructionPartUserBlockCallData> CreateInstructionPartUserBlockCallConverter();
		IFldElement<IExchangeReferenceUserBlockCallConverter, IReferenceUserBlockData> CreateReferenceUserBlockCallConverter();
		IFldElement<IExchangeWireUserBlockCallConverter, IWireUserBlockCallData> CreateWireUserBlockCallConverter();

		/// <summary>
		/// These creators turn plain values into single data objects; CreateTemplateValue and
		/// CreateCallParameter return output model types through the OutputDI alias rather than
		/// input ones.
		/// </summary>
		IEquationData CreateEquation(bool valid, string equation);
		ITemplateCardinalityData CreateTemplateCardinality(string variableName, int cardinality);
		ITemplateOperationData CreateTemplateOperation(string variableName, string operation);
		ITemplateTypeData CreateTemplateType(string variableName, ISplSwType splSwType, bool isAuto);
		INegationData CreateNegation(string pinName);
		/// <summary>
		/// When the caller leaves out type, it is passed as an empty string.
		/// </summary>
		OutputDI.ITemplateValueData CreateTemplateValue(string key, string value, string type = "");
		/// <summary>
		/// Two overloads: this one names the parameter with a string, the next one with a
		/// ParameterKind.
		/// </summary>
		OutputDI.ICallParameterData CreateCallParameter(string name, ParameterDirection direction, string operand, bool negated);
		OutputDI.ICallParameterData CreateCallParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated);
		ITextLadCallPartConnectionData CreateNameConnection(string name, ParameterDirection direction, int partUId);
		ITextLadCallPartConnectionOutputData CreateNameConnectionOutputData(string name, ParameterDirection direction, int partUId);
		/// <summary>
		/// CreatePartConnection and CreateCallPartParameterConnection take the same arguments, so
		/// the method a caller picks decides which connection kind it gets.
		/// </summary>
		IPartConnectionData CreatePartConnection(string pinName, int partUid, int commentId);
		IPartConnectionData CreateCallPartParameterConnection(string pinName, int partUid, int commentId);
		IPartConnectionOutputData CreateCallPartParameterConnectionOutputData(string pinName, int partUid, int commentId);
		IConnectionBaseData CreateReferenceConnection(int referenceUId);
		ITextLadCallPartConnectionData CreateConnection(ParameterKind kind, ParameterDirection direction, int partUid);
		ITextLadCallPartConnectionOutputData CreateConnectionOutputData(ParameterKind kind, ParameterDirection direction, int partUid);

		/// <summary>
		/// Takes net data, such as the Access side of the element that CreateNet returns.
		/// </summary>
		ICrefConverter CreateCrefConverter(INetUserBlockCallData netUserBlockCallData);

		// Exchange

		IPartConnectionOutputData CreatePartConnectionOutputData(string pinName, int partUid, int commentId);
		IConnectionBaseOutputData CreateReferenceConnectionOutputData(int uId);

		/// <summary>
		/// These take no arguments; the net and wire output interfaces have settable members, so
		/// their values are filled in after creation.
		/// </summary>
		INetUserBlockCallOutputData CreateNetUserBlockCallOutputData();
		ITextLadCallPartUserBlockCallOutputData CreateTextLadCallOutputData();
		IWireUserBlockCallOutputData CreateWireOutputData();

		UserBlockCallConverterFlush CreateFlush();
	}
}
