/*
 * Builds one call part's data step by step and exposes the same object through input, exchange and
 * output interfaces. Callers fill it through the Add methods. Those methods store scalar values
 * directly or ask the injected factory to create parameter and template-value objects, which are
 * appended in call order with duplicates kept. Purge then drops the parameter list and the
 * factory. Every Add method returns true and performs no validation.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.SharedModel.DataImpl
{
    internal class TextLadCallPartUserBlockCallConverter : ITextLadCallPartUserBlockCallData, IPartUserBlockCallBaseData, IPurgeDataTextLad, IExchangeTextLadCallPartUserBlockCallConverter, IFldElement<IExchangeTextLadCallPartUserBlockCallConverter, ITextLadCallPartUserBlockCallData>, ITextLadCallPartUserBlockCallOutputData, IPartUserBlockCallBaseOutputData
    {
        /// <summary>
        /// Used by AddTemplateValue and both parameter-adding methods; Purge sets it to null.
        /// </summary>
        private IUserBlockCallConverterFactory m_UserBlockCallConverterFactory;

        public TextLadCallPartUserBlockCallConverter(IUserBlockCallConverterFactory userBlockConverterFactory)
        {
            // Rejecting null here means the factory-based Add methods can only fail after Purge
            // has cleared the field.
            m_UserBlockCallConverterFactory = userBlockConverterFactory ?? throw new System.ArgumentNullException(nameof(userBlockConverterFactory));
            // Both lists start empty, so Add calls can append without checks.
            Parameters = new List<ICallParameterData>();
            TemplateValues = new List<ITemplateValueData>();
        }


        public int UId { get; private set; }

        public string CallPartName { get; private set; }

        public IList<ICallParameterData> Parameters { get; private set; }

        public int CommentId { get; private set; }

        /// <summary>
        /// This property has no setter, so Purge cannot clear it; template values survive a purge
        /// while Parameters does not.
        /// </summary>
        public IList<ITemplateValueData> TemplateValues { get; }

        /// <summary>
        /// Both the Exchange and Access views return this same instance, so writes through Exchange
        /// are visible through Access immediately.
        /// </summary>
        IExchangeTextLadCallPartUserBlockCallConverter IFldElement<IExchangeTextLadCallPartUserBlockCallConverter, ITextLadCallPartUserBlockCallData>.Exchange => this;

        ITextLadCallPartUserBlockCallData IFldElement<IExchangeTextLadCallPartUserBlockCallConverter, ITextLadCallPartUserBlockCallData>.Access => this;

        /// <summary>
        /// A repeated call overwrites the previous id rather than rejecting it.
        /// </summary>
        public bool AddUid(int uid)
        {
            UId = uid;
            return true;
        }

        bool IExchangeTextLadCallPartUserBlockCallConverter.AddCallPartName(string callPartName)
        {
            CallPartName = callPartName;
            return true;
        }

        bool IExchangeTextLadCallPartUserBlockCallConverter.AddCommentId(int commentId)
        {
            CommentId = commentId;
            return true;
        }

        /// <summary>
        /// Must run before Purge, because it calls the factory, and a cleared factory field would
        /// throw a NullReferenceException.
        /// </summary>
        bool IExchangeTextLadCallPartUserBlockCallConverter.AddTemplateValue(string key, string value, string type)
        {
            var templateValue = m_UserBlockCallConverterFactory.CreateTemplateValue(key, value, type);
            TemplateValues.Add(templateValue);
            return true;
        }

        /// <summary>
        /// Kind-based parameter with no name. Like every factory-based Add, it must be called
        /// before Purge.
        /// </summary>
        bool IExchangeTextLadCallPartUserBlockCallConverter.AddParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated)
        {
            var callParameter = m_UserBlockCallConverterFactory.CreateCallParameter(kind, direction, operand, negated);
            Parameters.Add(callParameter);
            return true;
        }

        /// <summary>
        /// Public counterpart of AddParameter for named parameters. It also appends to Parameters,
        /// so named and kind-based parameters share one ordered list.
        /// </summary>
        public bool AddNameParameter(string name, ParameterDirection direction, string operand, bool negated)
        {
            var callParameter = m_UserBlockCallConverterFactory.CreateCallParameter(name, direction, operand, negated);
            Parameters.Add(callParameter);
            return true;
        }

        /// <summary>
        /// Afterwards, Parameters is null for output readers, and any further parameter or
        /// template-value Add call throws. Scalar values and TemplateValues are left intact.
        /// </summary>
        bool IPurgeDataTextLad.Purge()
        {
            Parameters = null;
            m_UserBlockCallConverterFactory = null;
            return true;
        }

    }


}
