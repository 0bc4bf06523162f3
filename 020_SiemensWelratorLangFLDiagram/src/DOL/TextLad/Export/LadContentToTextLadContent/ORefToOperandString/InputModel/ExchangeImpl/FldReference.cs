namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
    using PlcLanguages.FLGraphicEditor;
    using PlcLanguages.Utilities.Toolbox;
    using Serialization.DataContainer.Current;
    using Serialization.ExchangeInterface.Current;
    using Serialization.Feedback.Interface;
    using System.Linq;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;

    /// <summary>
    /// Concrete Element for the visitor pattern. Contains information about REFERENCE elements.
    /// </summary>
    internal class FldReference : IExchangeReferenceCurrent, IReferenceData, IPurgeDataTextLad, IFldElement<IExchangeReferenceCurrent, IReferenceData>
    {
        /// <summary>
        /// The factory services. It contains access for the logger and factory services
        /// </summary>
        private IFldElementServices Services { get; }

        /// <summary>
        /// The reference data
        /// </summary>
        private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();

        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public int? UId => m_ReferenceData?.UId;

        /// <summary>
        /// Gets the reference ident.
        /// </summary>
        /// <value>
        /// The reference ident.
        /// </value>
        public int? RefId => m_ReferenceData?.RefId;

        /// <summary>
        /// Gets the display name of the access.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName => m_ReferenceData?.DisplayString;

        /// <summary>
        /// Implements the interface on the down string for visitor pattern
        /// </summary>
        public IExchangeReferenceCurrent Exchange => this;

        /// <summary>
        /// Implements the interface on the up string for visitor pattern.
        /// </summary>
        public IReferenceData Access => this;

        /// <summary>
        /// Initializes a new instance of the <see cref="FldReference" /> class.
        /// </summary>
        /// <param name="services">The factory services.</param>
        public FldReference(IFldElementServices services)
        {
            // Services is only used for error logging in AddDisplayName, but it is still required
            // up front so that a rejected name cannot fail with a null dereference.
            Services = services ?? throw new System.ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Adds the unique identifier.
        /// </summary>
        /// <param name="uId">The unique identifier.</param>
        /// <returns>Always true.</returns>
        public bool AddUId(int uId)
        {
            m_ReferenceData.UId = uId;
            return true;
        }

        /// <summary>
        /// Adds the identifier reference.
        /// </summary>
        /// <param name="refId">The reference ident.</param>
        /// <returns>Always true.</returns>
        public bool AddIdentRefId(int refId)
        {
            m_ReferenceData.RefId = refId;
            return true;
        }

        /// <summary>
        /// Adds the display name for the reference.
        /// </summary>
        /// <param name="displayString">The reference name.</param>
        /// <returns>True on success. False if Name is missing.</returns>
        public bool AddDisplayName(string displayString)
        {
            // A null name is accepted and stored, so the reference just reads back no display
            // name. Only a present but empty or all-whitespace name is rejected, for example "" or
            // "  \t".
            if (displayString != null
                && (displayString.IsEmpty() || displayString.All(char.IsWhiteSpace)))
            {
                // The reference UId goes in the third argument slot, which places it differently
                // from part and wire errors.
                Services.ErrorLogger.FLDErrorFeedback.LogReferenceError(ErrorKind.AttributeMissing, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, UId));
                return false;
            }

            m_ReferenceData.DisplayString = displayString;
            return true;
        }

        /// <summary>
        /// Adds the type of the conversion.
        /// </summary>
        /// <param name="conversionType">Type of the conversion.</param>
        /// <returns>Always true.</returns>
        public bool AddConversionType(ConversionType conversionType)
        {
            // The conversion type is accepted but not stored, so it has no effect on the textual
            // output.
            return true;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>Always true.</returns>
        public bool AddLayer(ElementLayer layer)
        {
            return true;
        }

        // IPurgeDataTextLad

        /// <summary>
        /// Purges all references and container in this instance.
        /// This method has to be called after all references are collected and references has been set
        /// </summary>
        ///
        /// <returns>True to indicate success of the purge.</returns>
        public bool Purge()
        {
            // After this, UId, RefId and DisplayName all read null, and any Add call throws
            // NullReferenceException.
            m_ReferenceData = null;
            return true;
        }
    }
}
