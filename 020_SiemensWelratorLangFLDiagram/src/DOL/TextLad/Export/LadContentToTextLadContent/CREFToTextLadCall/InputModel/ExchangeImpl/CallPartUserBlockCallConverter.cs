/*
 * Collects the data for one user block call: an exporter fills it through the exchange interfaces,
 * then reads it back through the data interfaces of the same object. Scalar Add methods overwrite
 * a field with the last value passed. Template, equation and negation Add methods turn their
 * arguments into entries through the injected factory and append them to lists. AddCalleeReference
 * and AddInstanceReference each create a child reference converter and hand it back for the caller
 * to fill. Purge drops the lists and the instance reference, so it belongs after all adding and
 * reading.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// A part user block call converter.
    /// </summary>
    internal class CallPartUserBlockCallConverter : IExchangeCallPartUserBlockCallConverter, IExchangePartUserBlockCallConverter, ICallPartUserBlockCallData, IPartUserBlockCallData, IPartUserBlockCallBaseData, IPurgeDataTextLad, IFldElement<IExchangeCallPartUserBlockCallConverter, ICallPartUserBlockCallData>
    {
        /// <summary>
        /// The user block call converter factory.
        /// </summary>
        private readonly IUserBlockCallConverterFactory m_UserBlockCallConverterFactory;

        /// <summary>
        /// The block interface info ident ref id.
        /// </summary>
        private int m_BlockInterfaceInfoIdentRefId;

        /// <summary>
        /// The negation.
        /// </summary>
        private string m_ParameterNameForNegation;

        /// <summary>
        /// The invisible.
        /// </summary>
        private string m_ParameterNameForInvisible;

        /// <summary>
        /// The display string.
        /// </summary>
        private string m_DisplayName;

        /// <summary>
        /// The callee reference.
        /// </summary>
        private IExchangeCallTypeReferenceUserBlockConverter m_CalleeReference;

        /// <summary>
        /// The instance reference.
        /// </summary>
        private IExchangeCallTypeReferenceUserBlockConverter m_InstanceReference;

        /// <summary>
        /// The uid
        /// </summary>
        private int m_Uid;

        /// <summary>
        /// The gate.
        /// </summary>
        private string m_Gate;

        /// <summary>
        /// The disable eno.
        /// </summary>
        private bool m_IsEnoDisabled;

        /// <summary>
        /// The comment id.
        /// </summary>
        private int m_CommentId;

        /// <summary>
        /// The template cardinalities.
        /// </summary>
        private IList<ITemplateCardinalityData> m_TemplateCardinalities;

        /// <summary>
        /// The template operations.
        /// </summary>
        private IList<ITemplateOperationData> m_TemplateOperations;

        /// <summary>
        /// The template types.
        /// </summary>
        private IList<ITemplateTypeData> m_TemplateTypes;

        /// <summary>
        /// The equations.
        /// </summary>
        private IList<IEquationData> m_Equations;

        /// <summary>
        /// The negations.
        /// </summary>
        private IList<INegationData> m_Negations;

        #region interface ICallPartUserBlockCallData

        /// <summary>
        /// Each getter in this region returns whatever the matching Add method last stored, or the
        /// field default (0, null or false) if that method was never called.
        /// </summary>
        int ICallPartUserBlockCallData.BlockInterfaceInfoIdentRefId
        {
            get
            {
                return this.m_BlockInterfaceInfoIdentRefId;
            }
        }

        string ICallPartUserBlockCallData.ParameterNameForNegation
        {
            get
            {
                return this.m_ParameterNameForNegation;
            }
        }

        string ICallPartUserBlockCallData.ParameterNameForInvisible
        {
            get
            {
                return this.m_ParameterNameForInvisible;
            }
        }

        string ICallPartUserBlockCallData.DisplayName
        {
            get
            {
                return this.m_DisplayName;
            }
        }

        IExchangeCallTypeReferenceUserBlockConverter ICallPartUserBlockCallData.CalleeReference
        {
            get
            {
                return this.m_CalleeReference;
            }
        }

        IExchangeCallTypeReferenceUserBlockConverter ICallPartUserBlockCallData.InstanceReference
        {
            get
            {
                return this.m_InstanceReference;
            }
        }

        /// <summary>
        /// UId comes from the base data interface but is set through AddUid on the exchange side,
        /// like the other part-level values below.
        /// </summary>
        int IPartUserBlockCallBaseData.UId
        {
            get
            {
                return this.m_Uid;
            }
        }

        string IPartUserBlockCallData.Gate
        {
            get
            {
                return this.m_Gate;
            }
        }

        bool IPartUserBlockCallData.DisableEno
        {
            get
            {
                return this.m_IsEnoDisabled;
            }
        }

        int IPartUserBlockCallData.CommentId
        {
            get
            {
                return this.m_CommentId;
            }
        }

        /// <summary>
        /// The list getters return the stored list itself, so a reader sees later additions and can
        /// change the stored content; after Purge they return null.
        /// </summary>
        IList<ITemplateCardinalityData> IPartUserBlockCallData.TemplateCardinalities
        {
            get
            {
                return this.m_TemplateCardinalities;
            }
        }

        IList<ITemplateOperationData> IPartUserBlockCallData.TemplateOperations
        {
            get
            {
                return this.m_TemplateOperations;
            }
        }

        IList<ITemplateTypeData> IPartUserBlockCallData.TemplateTypes
        {
            get
            {
                return this.m_TemplateTypes;
            }
        }

        IList<IEquationData> IPartUserBlockCallData.Equations
        {
            get
            {
                return this.m_Equations;
            }
        }

        IList<INegationData> IPartUserBlockCallData.Negations
        {
            get
            {
                return this.m_Negations;
            }
        }

        #endregion

        #region interface IFldElement

        /// <summary>
        /// Exchange is the write view and returns this same instance.
        /// </summary>
        IExchangeCallPartUserBlockCallConverter IFldElement<IExchangeCallPartUserBlockCallConverter, ICallPartUserBlockCallData>.Exchange
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Access is the read view on that same instance, so values written through Exchange can be
        /// read here at once.
        /// </summary>
        ICallPartUserBlockCallData IFldElement<IExchangeCallPartUserBlockCallConverter, ICallPartUserBlockCallData>.Access
        {
            get
            {
                return this;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CallPartUserBlockCallConverter"/> class.
        /// </summary>
        /// <param name="userBlockCallConverterFactory">The user block call converter factory.</param>
        public CallPartUserBlockCallConverter(IUserBlockCallConverterFactory userBlockCallConverterFactory)
        {
            // The lists are created empty here so that the Add methods can append without null
            // checks, and so that readers get an empty list rather than null before any add.
            m_TemplateCardinalities = new List<ITemplateCardinalityData>();
            m_TemplateOperations = new List<ITemplateOperationData>();
            m_TemplateTypes = new List<ITemplateTypeData>();
            m_Equations = new List<IEquationData>();
            m_Negations = new List<INegationData>();
            // The factory is stored without a null check; a null factory only fails once one of
            // the template, equation or negation Add methods calls it.
            m_UserBlockCallConverterFactory = userBlockCallConverterFactory;
        }

        #region interface IExchangeCallPartUserBlockCallConverter

        /// <summary>
        /// This and the other scalar setters always return true and keep only the latest value, so
        /// a second call silently replaces the first.
        /// </summary>
        bool IExchangeCallPartUserBlockCallConverter.AddBlockInterfaceInfoIdentRefId(int refId)
        {
            m_BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        bool IExchangeCallPartUserBlockCallConverter.AddNegationForParameterConnection(string pinName)
        {
            m_ParameterNameForNegation = pinName;
            return true;
        }

        bool IExchangeCallPartUserBlockCallConverter.AddInvisibleForParameterConnection(string pinName)
        {
            m_ParameterNameForInvisible = pinName;
            return true;
        }

        bool IExchangeCallPartUserBlockCallConverter.AddDisplayName(string displayString)
        {
            m_DisplayName = displayString;
            return true;
        }

        IExchangeCallTypeReferenceUserBlockConverter IExchangeCallPartUserBlockCallConverter.AddCalleeReference()
        {
            // Every call replaces any earlier callee reference with a new, empty converter; the
            // caller sets its uid, ref id and display name through the returned object.
            m_CalleeReference = new CallTypeReferenceUserBlockConverter();
            return m_CalleeReference;
        }

        IExchangeCallTypeReferenceUserBlockConverter IExchangeCallPartUserBlockCallConverter.AddInstanceReference()
        {
            // Same pattern as the callee reference: a repeated call discards the earlier instance
            // reference held here, and the returned converter is the one that Access exposes.
            m_InstanceReference = new CallTypeReferenceUserBlockConverter();
            return m_InstanceReference;
        }

        #endregion

        #region interface IExchangePartUserBlockCallConverter

        /// <summary>
        /// The values in this region belong to the part-level interfaces shared with other user
        /// block call kinds, not to the call-specific ones above.
        /// </summary>
        bool IExchangePartUserBlockCallConverter.AddUid(int uid)
        {
            m_Uid = uid;
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddGate(string gate)
        {
            m_Gate = gate;
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddDisableEno(bool disableEno)
        {
            m_IsEnoDisabled = disableEno;
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddComment(int commentId)
        {
            m_CommentId = commentId;
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddTemplateCardinality(string variableName, int cardinality)
        {
            // Entries are appended in call order and never merged, so two calls for one variable
            // name give two entries.
            var templateCardinality = m_UserBlockCallConverterFactory.CreateTemplateCardinality(variableName, cardinality);
            m_TemplateCardinalities.Add(templateCardinality);
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddTemplateOperation(string variableName, string operation)
        {
            var templateOperation = m_UserBlockCallConverterFactory.CreateTemplateOperation(variableName, operation);
            m_TemplateOperations.Add(templateOperation);
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            // The type and the isAuto flag pass straight to the factory, and the result is stored
            // without checks.
            var type = m_UserBlockCallConverterFactory.CreateTemplateType(variableName, ost, isAuto);
            m_TemplateTypes.Add(type);
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddEquation(bool valid, string equation)
        {
            // The valid flag is handed to the factory as given, so equations marked invalid are
            // still stored.
            var equationData = m_UserBlockCallConverterFactory.CreateEquation(valid, equation);
            m_Equations.Add(equationData);
            return true;
        }

        bool IExchangePartUserBlockCallConverter.AddNegationForConnection(string pinName)
        {
            // These negations accumulate one entry per pin name, unlike
            // m_ParameterNameForNegation, which keeps only the last pin name passed to
            // AddNegationForParameterConnection.
            var negationData = m_UserBlockCallConverterFactory.CreateNegation(pinName);
            m_Negations.Add(negationData);
            return true;
        }
        #endregion

        /// <summary>
        /// Purges this instance.
        /// </summary>
        /// <returns>
        /// true if it succeeds, false if it fails.
        /// </returns>
        bool IPurgeDataTextLad.Purge()
        {
            // After these assignments, any later call to an Add method that appends to a list
            // throws a NullReferenceException, because the lists are gone.
            m_Equations = null;
            m_InstanceReference = null;
            m_Negations = null;
            m_TemplateCardinalities = null;
            m_TemplateOperations = null;
            m_TemplateTypes = null;

            // Purge always reports success; the scalar fields keep their values.
            return true;
        }
    }
}
