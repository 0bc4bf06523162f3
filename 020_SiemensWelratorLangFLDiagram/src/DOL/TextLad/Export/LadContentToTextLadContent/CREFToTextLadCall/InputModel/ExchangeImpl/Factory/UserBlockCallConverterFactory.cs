/*
 * Builds the converters and the small data records used to turn user block calls from
 * cross-reference data into text LAD call output. Every converter it creates except
 * ReferenceUserBlockConverter receives the factory itself. A converter can therefore ask the same
 * factory for nested converters, parameter and connection records, and empty output containers.
 * The ident manager and operand name provider given at construction are stored only to be passed
 * on to each CrefConverter. Most members are explicit interface implementations, so callers reach
 * them through IUserBlockCallConverterFactory.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.Interface.WorkFlow;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.Converter.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.SharedModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Utilities.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory
{
    class UserBlockCallConverterFactory : IUserBlockCallConverterFactory
    {
        /// <summary>
        /// Both services are required. A null argument throws ArgumentNullException here, so the
        /// failure appears at construction and not later when CreateCrefConverter passes the
        /// service on.
        /// </summary>
        public UserBlockCallConverterFactory(IIdentManager identManager, ITextLadOperandNameProvider textLadOperandNameProvider)
        {
            m_IdentManager              = identManager               ?? throw new ArgumentNullException(nameof(identManager));
            m_TextLadOperandNameProvider = textLadOperandNameProvider ?? throw new ArgumentNullException(nameof(textLadOperandNameProvider));
        }

        IFldElement<IExchangeNetUserBlockCallConverter, INetUserBlockCallData> IUserBlockCallConverterFactory.CreateNet()
        {
            // Passing this lets the net converter create its nested converters and records through
            // this same factory instance.
            return new NetUserBlockCallConverter(this);
        }

        /// <summary>
        /// Returns the same concrete type as CreateReferenceUserBlockCallConverter, built without
        /// the factory. Each call yields a new instance.
        /// </summary>
        IFldElement<IExchangeReferenceUserBlockCallConverter, IReferenceUserBlockData> IUserBlockCallConverterFactory.CreateNetworkLabelUserBlockCallConverter()
        {
            return new ReferenceUserBlockConverter();                            
        }

        /// <summary>
        /// Unlike its siblings, this member is public and not an explicit implementation, so it can
        /// also be called on a variable of the class type.
        /// </summary>
        public IFldElement<IExchangeTextLadCallPartUserBlockCallConverter, ITextLadCallPartUserBlockCallData> CreateTextLadCallPartUserBlockCallConverter()
        {
            return new TextLadCallPartUserBlockCallConverter(this);
        }
        
        /// <summary>
        /// Each converter factory method returns a fresh converter per call. None of them caches or
        /// shares an instance.
        /// </summary>
        IFldElement<IExchangeCallPartUserBlockCallConverter, ICallPartUserBlockCallData> IUserBlockCallConverterFactory.CreateCallPartUserBlockCallConverter()
        {
            return new CallPartUserBlockCallConverter(this);
        }        
        
        IFldElement<IExchangeInstructionPartUserBlockCallConverter, IInstructionPartUserBlockCallData> IUserBlockCallConverterFactory.CreateInstructionPartUserBlockCallConverter()
        {
            return new InstructionPartUserBlockCallConverter(this);
        }

        IFldElement<IExchangeReferenceUserBlockCallConverter, IReferenceUserBlockData> IUserBlockCallConverterFactory.CreateReferenceUserBlockCallConverter()
        {
            return new ReferenceUserBlockConverter();
        }

        IFldElement<IExchangeWireUserBlockCallConverter, IWireUserBlockCallData> IUserBlockCallConverterFactory.CreateWireUserBlockCallConverter()
        {
            return new WireUserBlockCallConverter(this);
        }
        
        IEquationData IUserBlockCallConverterFactory.CreateEquation(bool valid, string equation)
        {
            return new EquationData(valid, equation);
        }

        ITemplateCardinalityData IUserBlockCallConverterFactory.CreateTemplateCardinality(string variableName, int cardinality)
        {
            return new TemplateCardinalityData(variableName, cardinality);
        }

        ITemplateOperationData IUserBlockCallConverterFactory.CreateTemplateOperation(string variableName, string operation)
        {
            return new TemplateOperationData(variableName, operation);
        }

        /// <summary>
        /// The type object and the isAuto flag are handed to TemplateTypeData unchanged. No check
        /// is made here that splSwType is non-null.
        /// </summary>
        ITemplateTypeData IUserBlockCallConverterFactory.CreateTemplateType(string variableName, ISplSwType splSwType, bool isAuto)
        {
            return new TemplateTypeData(variableName, splSwType, isAuto);
        }
        
        INegationData IUserBlockCallConverterFactory.CreateNegation(string pinName)
        {
            return new NegationData(pinName);
        }

        ITemplateValueData IUserBlockCallConverterFactory.CreateTemplateValue(string key, string value, string type)
        {
            return new TemplateValueData(key, value, type);
        }

        /// <summary>
        /// This overload and the next both build CallParameterData. This one identifies the
        /// parameter by name, and the next identifies it by ParameterKind.
        /// </summary>
        ICallParameterData IUserBlockCallConverterFactory.CreateCallParameter(string name, ParameterDirection direction, string operand, bool negated)
        {
            return new CallParameterData(name, direction, operand, negated);
        }
        
        ICallParameterData IUserBlockCallConverterFactory.CreateCallParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated)
        {
            return new CallParameterData(kind, direction, operand, negated);
        }

        ITextLadCallPartConnectionData IUserBlockCallConverterFactory.CreateNameConnection(string name, ParameterDirection direction, int partUId)
        {
            return new TextLadCallPartConnectionData(name, direction, partUId);
        }

        /// <summary>
        /// The same concrete class backs both the input-side ITextLadCallPartConnectionData and
        /// this output-side interface. The two methods differ only in the static type they return.
        /// </summary>
        ITextLadCallPartConnectionOutputData IUserBlockCallConverterFactory.CreateNameConnectionOutputData(string  name, ParameterDirection direction, int partUId)
        {
            return new TextLadCallPartConnectionData(name, direction, partUId);
        }

        /// <summary>
        /// The constructor takes commentId first, although it is the last parameter here. The flag
        /// is false for CreatePartConnection and CreatePartConnectionOutputData, and true for both
        /// CallPartParameter variants. A pin "IN1" on part 5 with comment 0 thus becomes (0, "IN1",
        /// 5, false) here but (0, "IN1", 5, true) in CreateCallPartParameterConnection.
        /// </summary>
        IPartConnectionData IUserBlockCallConverterFactory.CreatePartConnection(string pinName, int partUid, int commentId)
        {
            return new PartConnectionData(commentId, pinName, partUid, false);
        }
        
        IPartConnectionOutputData IUserBlockCallConverterFactory.CreateCallPartParameterConnectionOutputData(string pinName, int partUid, int commentId)
        {
            return new PartConnectionData(commentId, pinName, partUid, true);
        }

        IPartConnectionData IUserBlockCallConverterFactory.CreateCallPartParameterConnection(string pinName, int partUid, int commentId)
        {
            return new PartConnectionData(commentId, pinName, partUid, true);
        }
        /// <summary>
        /// ReferenceConnectionData serves both the input connection type and, in
        /// CreateReferenceConnectionOutputData, the output type.
        /// </summary>
        IConnectionBaseData IUserBlockCallConverterFactory.CreateReferenceConnection(int referenceUId)
        {
            return new ReferenceConnectionData(referenceUId);
        }

        /// <summary>
        /// Kind-based counterpart of CreateNameConnection. It uses the same concrete class, chosen
        /// by constructor overload.
        /// </summary>
        ITextLadCallPartConnectionData IUserBlockCallConverterFactory.CreateConnection(ParameterKind kind, ParameterDirection direction, int partUid)
        {
            return new TextLadCallPartConnectionData(kind, direction, partUid);
        }

        ICrefConverter IUserBlockCallConverterFactory.CreateCrefConverter(INetUserBlockCallData netUserBlockCallData)
        {
            // A new CrefConverter is built for each net data object. It gets the factory and both
            // stored services, so they must already be set, which the constructor guarantees.
            return new CrefConverter(this, m_IdentManager, m_TextLadOperandNameProvider, netUserBlockCallData);
        }

        ITextLadCallPartConnectionOutputData IUserBlockCallConverterFactory.CreateConnectionOutputData(ParameterKind kind, ParameterDirection direction, int uId)
        {
            return new TextLadCallPartConnectionData(kind, direction, uId);
        }

        /// <summary>
        /// Output-side twin of CreatePartConnection. It keeps the same argument order and passes
        /// false.
        /// </summary>
        IPartConnectionOutputData IUserBlockCallConverterFactory.CreatePartConnectionOutputData(string pinName, int partUid, int commentId)
        {
            return new PartConnectionData(commentId, pinName, partUid, false);
        }

        IConnectionBaseOutputData IUserBlockCallConverterFactory.CreateReferenceConnectionOutputData(int uId)
        {
            return new ReferenceConnectionData(uId);
        }

        /// <summary>
        /// The output-data methods return new, empty containers on every call. Converters fill
        /// them, so nothing is shared between conversions.
        /// </summary>
        INetUserBlockCallOutputData IUserBlockCallConverterFactory.CreateNetUserBlockCallOutputData()
        {
            return new NetOutputData();
        }

        ITextLadCallPartUserBlockCallOutputData IUserBlockCallConverterFactory.CreateTextLadCallOutputData()
        {
            return new TextLadCallPartOutputData();
        }

        IWireUserBlockCallOutputData IUserBlockCallConverterFactory.CreateWireOutputData()
        {
            return new WireOutputData();
        }

        /// <summary>
        /// Returns the concrete flush type rather than an interface, constructed without arguments.
        /// </summary>
        UserBlockCallConverterFlush IUserBlockCallConverterFactory.CreateFlush()
        {
            return new UserBlockCallConverterFlush();
        }
        
        /// <summary>
        /// Set once in the constructor and never null afterwards. They are read only by
        /// CreateCrefConverter.
        /// </summary>
        private readonly IIdentManager                  m_IdentManager;
        private readonly ITextLadOperandNameProvider    m_TextLadOperandNameProvider;
    }
}
