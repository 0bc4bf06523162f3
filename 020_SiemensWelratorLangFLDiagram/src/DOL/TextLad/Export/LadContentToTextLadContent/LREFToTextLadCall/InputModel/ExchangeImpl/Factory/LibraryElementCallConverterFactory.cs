using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataImpl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Converter;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.Converter.Impl;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.Converter.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;

    /// <summary>
    /// See comment in ILibraryElementCallConverterFactory
    /// </summary>
    internal class LibraryElementCallConverterFactory : ILibraryElementCallConverterFactory
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IOperandTypeStringConverter m_OperandTypeStringConverter;
        private readonly ITextLadOperandNameProvider m_TextLadOperandNameProvider;
        private readonly int m_NetId;

        public LibraryElementCallConverterFactory(IIdentManager identManager, IOperandTypeStringConverter operandTypeStringConverter, ITextLadOperandNameProvider textLadOperandNameProvider, int netId)
        {
            // The three collaborators are checked here so a null surfaces at construction rather
            // than later inside a converter; they are passed on unchanged to every LRefConverter
            // this factory creates.
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            m_OperandTypeStringConverter = operandTypeStringConverter ?? throw new ArgumentNullException("operandTypeStringConverter");
            m_TextLadOperandNameProvider = textLadOperandNameProvider ?? throw new ArgumentNullException("textLadOperandNameProvider");
            // netId is not validated; any value, including zero or a negative one, is stored and
            // handed to each LRefConverter, so one factory instance serves exactly one net.
            m_NetId = netId;
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>exchange net convertor</returns>
        IFldElement<IExchangeNetLibraryElementCallConvertor, INetLibraryElementCallData> ILibraryElementCallConverterFactory.CreateNet()
        {
            // The converter gets this factory so it can create its child converters and data
            // objects through the same instance.
            return new NetLibraryElementCallConverter(this);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>a exchange reference convertor of PartLabel as target inside the converter</returns>
        IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData> ILibraryElementCallConverterFactory.CreateNetworkLabelLibraryElementCallConverter()
        {
            // Builds the same converter type as CreateReferenceLibraryElementCallConverter with no
            // arguments, so a network label and a plain reference are handled by one converter
            // class; a new instance is returned on every call.
            return new ReferenceLibraryElementCallConverter() ;
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>exchange text lad call part</returns>
        IFldElement<IExchangeTextLadCallPartLibraryElementCallConverter, ITextLadCallPartLibraryElementCallData> ILibraryElementCallConverterFactory.CreateTextLadCallPartLibraryElementCallConverter()
        {
            return new TextLadCallPartLibraryElementCallConverter(this);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>exchange instruction part converter</returns>
        IFldElement<IExchangeInstructionPartLibraryElementCallConverter, IInstructionPartLibraryElementCallData> ILibraryElementCallConverterFactory.CreateInstructionPartLibraryElementCallConverter()
        {
            return new InstructionPartLibraryElementCallConverter(this);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>exchange reference call</returns>
        IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData> ILibraryElementCallConverterFactory.CreateReferenceLibraryElementCallConverter()
        {
            // Same construction as the network label variant; the two factory methods are kept
            // apart at the interface level even though they produce identical objects.
            return new ReferenceLibraryElementCallConverter() ;
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>exchange call part reference converter</returns>
        IFldElement<IExchangeCallPartReferenceLibraryElementCallConverter, ICallPartReferenceLibraryElementCallData> ILibraryElementCallConverterFactory.CreateCallPartReferenceLibraryElementCallConverter()
        {
            // Created without the factory, unlike the net, call part, instruction and wire
            // converters, which receive this instance so they can build further pieces while
            // converting.
            return new CallPartReferenceLibraryElementCallConverter();
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>exchange wire convertor</returns>
        IFldElement<IExchangeWireLibraryElementCallConverter, IWireLibraryElementCallData> ILibraryElementCallConverterFactory.CreateWireLibraryElementCallConverter()
        {
            return new WireLibraryElementCallConverter(this);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>equation with its validity flag.</returns>
        IEquationData ILibraryElementCallConverterFactory.CreateEquation(bool valid, string equation)
        {
            return new EquationData(valid, equation);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>the template cardinality for library call.</returns>
        ITemplateCardinalityData ILibraryElementCallConverterFactory.CreateTemplateCardinality(string variableName, int cardinality)
        {
            return new TemplateCardinalityData(variableName, cardinality);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>the template operation from variable name (first string) and template operation (second string) for library call</returns>
        ITemplateOperationData ILibraryElementCallConverterFactory.CreateTemplateOperation(string variableName, string operation)
        {
            return new TemplateOperationData(variableName, operation);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>SPL Type according to the parameter</returns>
        ITemplateTypeData ILibraryElementCallConverterFactory.CreateTemplateType(string variableName, ISplSwType splSwType, bool isAuto)
        {
            return new TemplateTypeData(variableName, splSwType, isAuto);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        INegationData ILibraryElementCallConverterFactory.CreateNegation(string pinName)
        {
            return new NegationData(pinName);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>an input data item for a lref template, the value contains the name of a variable inside a lib</returns>
        ITemplateValueData ILibraryElementCallConverterFactory.CreateTemplateValue(string key, string value, string type)
        {
            // Input and output template values share TemplateValueData, so both methods create
            // identical objects from the same key, value and type.
            return new TemplateValueData(key, value, type);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>the call param from the input parameters for lref library call</returns>
        ICallParameterData ILibraryElementCallConverterFactory.CreateCallParameter(string name, ParameterDirection direction, string operand, bool negated)
        {
            // Name-based overload; the kind-based overload below builds the same data class for
            // parameters that are identified by ParameterKind rather than by pin name.
            return new CallParameterData(name, direction, operand, negated);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>the call param from the input parameters for lref library call</returns>
        ICallParameterData ILibraryElementCallConverterFactory.CreateCallParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated)
        {
            return new CallParameterData(kind, direction, operand, negated);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>additional call connection data</returns>
        ITextLadCallPartConnectionData ILibraryElementCallConverterFactory.CreateNameConnection(string name, ParameterDirection direction, int partUId)
        {
            // One data class backs both the input connection and the output connection; this
            // overload is keyed by pin name, whereas the overloads below are keyed by
            // ParameterKind.
            return new TextLadCallPartConnectionData(name, direction, partUId) ;
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>additional call connection data</returns>
        ITextLadCallPartConnectionOutputData ILibraryElementCallConverterFactory.CreateNameConnectionOutputData(string name, ParameterDirection direction, int partUId)
        {
            // Returns the same type as CreateNameConnection, exposed through the output interface
            // instead.
            return new TextLadCallPartConnectionData(name, direction, partUId);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref paramater connection of a lib call</returns>
        IPartConnectionData ILibraryElementCallConverterFactory.CreatePartConnection(string pinName, int partUid, int commentId)
        {
            // Same data type as CreateCallPartParameterConnection; only the final flag differs
            // (false here), and the constructor order is commentId, pinName, partUid, which
            // differs from this method's parameter order.
            return new PartConnectionData(commentId, pinName, partUid, false);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref call part paramater connection of a lib call</returns>
        IPartConnectionData ILibraryElementCallConverterFactory.CreateCallPartParameterConnection(string pinName, int partUid, int commentId)
        {
            // Identical to CreatePartConnection except the flag is true, which is the only thing
            // that marks the connection as a call part parameter connection.
            return new PartConnectionData(commentId, pinName, partUid, true);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref connection of a lib call with reference part</returns>
        IConnectionBaseData ILibraryElementCallConverterFactory.CreateReferenceConnection(int referenceUId)
        {
            return new ReferenceConnectionData(referenceUId);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref connection of a lib call with a call part target</returns>
        ITextLadCallPartConnectionData ILibraryElementCallConverterFactory.CreateTextLadCallPartConnection(ParameterKind kind, ParameterDirection direction, int partUid)
        {
            // Kind-based counterpart of CreateNameConnection; a new object is returned on each
            // call.
            return new TextLadCallPartConnectionData(kind, direction, partUid);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref2textlad call for description and conversion</returns>
        ILRefConverter ILibraryElementCallConverterFactory.CreateLRefConverter(INetLibraryElementCallData netToConvert)
        {
            // The LRefConverter receives this factory together with the stored collaborators and
            // net id, so every converter built for the same factory shares one ident manager, type
            // string converter, operand name provider and net id.
            return new LRefConverter(this,m_IdentManager, m_NetId, m_OperandTypeStringConverter, netToConvert, m_TextLadOperandNameProvider);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        ITextLadCallPartConnectionOutputData ILibraryElementCallConverterFactory.CreateConnectionOutputData(ParameterKind kind, ParameterDirection direction, int partUid)
        {
            // Same construction as CreateTextLadCallPartConnection, exposed through the output
            // interface.
            return new TextLadCallPartConnectionData(kind, direction, partUid);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>an output for a lref2textlad net</returns>
        INetLibraryElementCallOutputData ILibraryElementCallConverterFactory.CreateNetLibraryElementCallOutputData()
        {
            return new NetOutputData();
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>an output data item for a lref template</returns>
        ITemplateValueData ILibraryElementCallConverterFactory.CreateTemplateValueOutputData(string key, string value, string type)
        {
            // Matches CreateTemplateValue; only the interface it is consumed through differs.
            return new TemplateValueData(key, value, type);
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref2textlad call for  conversion</returns>
        ITextLadCallPartLibraryElementCallOutputData ILibraryElementCallConverterFactory.CreateTextLadCallOutputData()
        {
            return new TextLadCallPartOutputData();
        }

        /// <summary>
        /// see comment in ILibraryElementCallConverterFactory
        /// </summary>
        /// <returns>lref2textlad wire for  conversion</returns>
        IWireLibraryElementCallOutputData ILibraryElementCallConverterFactory.CreateWireOutputData()
        {
            return new WireOutputData();
        }

        LibraryElementCallConverterFlush ILibraryElementCallConverterFactory.CreateFlush()
        {
            // Each call returns a fresh flush object, so no state is shared between callers.
            return new LibraryElementCallConverterFlush();
        }
    }
}
