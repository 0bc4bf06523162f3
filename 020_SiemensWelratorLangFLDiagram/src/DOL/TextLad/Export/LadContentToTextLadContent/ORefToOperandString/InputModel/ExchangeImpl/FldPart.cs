namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
    using Serialization.DataContainer;
    using Serialization.DataContainer.Current;
    using Serialization.DataContainer.Current.TemplateVariable;
    using Serialization.ExchangeInterface.Current;
    using Serialization.Feedback.Interface;
    using PlcLanguages.FLGraphicEditor;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System;
    using System.Collections.Generic;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl;
    using TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;
 
    /// <summary>
    /// Concrete Element for the visitor pattern. Contains information about PART elements.
    /// </summary>
    internal class FldPart : IExchangePartCurrent, IPartData, IPurgeDataTextLad, IFldElement<IExchangePartCurrent, IPartData>
    {
        /// <summary>
        /// The factory services. It contains access for the logger and factory services
        /// </summary>
        protected IFldElementServices Services { get; }

        /// <summary>
        /// Gets or sets the access for Part data to fill information from XML
        /// </summary>
        protected PartDataCurrent PartData { get; private set; }

        // IPartData
        /// <summary>
        /// Gets the unique identifier of a Part.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public int? UId => PartData?.UId;

        /// <summary>
        /// Gets the gate of a logic instruction. Is null if it is not a logic instruction.
        /// </summary>
        /// <value>
        /// The gate.
        /// </value>
        public string Gate => PartData?.Gate;

        /// <summary>
        /// Gets a value indicating whether the ENO output of a box instruction shall be disabled. Or null if it is not a box instruction.
        /// </summary>
        /// <value>
        /// <c>true</c> if [disable eno]; otherwise, <c>false</c>.
        /// </value>
        public bool? DisableENO => PartData?.DisableENO;

        /// <summary>
        /// Gets the ident of the comment. Or null if no comment
        /// </summary>
        /// <value>
        /// The comment ident.
        /// </value>
        public int? CommentId => PartData?.CommentId;

        /// <summary>
        /// Gets the string of the comment. Or null if no comment
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public string CommentString => PartData?.CommentString;

        /// <summary>
        /// Gets the equation data that contains the equation for the LAD part. E.g. a brivobex-code snippet, the valid flags, and
        /// the parameters.
        /// </summary>
        /// <value>
        /// The equation.
        /// </value>
        public IEquationData Equation { get; private set; }

        /// <summary>
        /// Implements the interface on the down string for visitor pattern
        /// </summary>
        IExchangePartCurrent IFldElement<IExchangePartCurrent, IPartData>.Exchange => this;

        /// <summary>
        /// Implements the interface on the up string for visitor pattern.
        /// </summary>
        IPartData IFldElement<IExchangePartCurrent, IPartData>.Access => this;

        // IPartTemplateData
        /// <summary>
        /// Gets the templateTypes.
        /// </summary>
        /// <value>
        /// The templateTypes.
        /// </value>
        public IList<ITemplateTypeData> TemplateTypes { get; private set; } = new List<ITemplateTypeData>();

        /// <summary>
        /// Gets the templateCardinalities.
        /// </summary>
        /// <value>
        /// The templateCardinalities.
        /// </value>
        public IList<ITemplateCardinalityData> TemplateCardinalities { get; private set; } = new List<ITemplateCardinalityData>();

        /// <summary>
        /// Gets the templateOperations.
        /// </summary>
        /// <value>
        /// The templateOperations.
        /// </value>
        public IList<ITemplateOperationData> TemplateOperations { get; private set; } = new List<ITemplateOperationData>();
        
        // IPartNegationData

        /// <summary>
        /// Gets the negated connections.
        /// </summary>
        /// <value>
        /// The negated connections.
        /// </value>
        public IList<IPinData> NegatedConnections { get; private set; } = new List<IPinData>();
        
        // IPartInvisibleData

        /// <summary>
        /// Gets the invisible connections.
        /// </summary>
        /// <value>
        /// The not invisible connections.
        /// </value>
        public IList<IPinData> InvisibleConnections { get; private set; } = new List<IPinData>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FldPart" /> class.
        /// </summary>
        /// <param name="services">The factory services.</param>
        public FldPart(IFldElementServices services)
        {
            // The services are dereferenced on every rejected input to reach the error log, so a
            // null here would only surface later as a NullReferenceException inside an Add method;
            // failing in the constructor reports it where the element is built.
            Services = services ?? throw new ArgumentNullException(nameof(services));
            // Every IPartData getter reads through PartData with a null-conditional, so before any
            // Add call they return null, and after Purge they return null as well instead of
            // throwing.
            PartData = new PartDataCurrent();
        }

        // IExchangePartCurrent
        /// <summary>
        /// Adds the unique identifier if available.
        /// </summary>
        /// <param name="uId">The unique identifier.</param>
        /// <returns>Always true.</returns>
        public bool AddUId(int uId)
        {
            // Setting the UId again overwrites the earlier value; later error reports carry
            // whichever UId is current at that moment.
            PartData.UId = uId;
            return true;
        }

        /// <summary>
        /// Adds the gate of a logic part. If it is not a logic part this element will not occur in the container.
        /// </summary>
        /// <param name="gate">The gate.</param>
        /// <returns>Always true.</returns>
        public bool AddGate(string gate)
        {
            // A null gate is stored as is and reads back as null, the same as a part that is not a
            // logic instruction.
            PartData.Gate = gate;
            return true;
        }

        /// <summary>
        /// Adds the disable ENO flag for a box part. If it is not a box part this element will not occur in the container.
        /// </summary>
        /// <param name="disableENO">if set to <c>true</c> [disable eno].</param>
        /// <returns>Always true.</returns>
        public bool AddDisableENO(bool disableENO)
        {
            PartData.DisableENO = disableENO;
            return true;
        }

        /// <summary>
        /// Adds the Ident for a comment.
        /// </summary>
        /// <param name="commentId">The comment ident.</param>
        /// <returns>Always true.</returns>
        public bool AddCommentId(int commentId)
        {
            PartData.CommentId = commentId;
            return true;
        }

        /// <summary>
        /// Adds the comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <returns>Always true.</returns>
        public bool AddCommentString(string comment)
        {
            PartData.CommentString = comment;
            return true;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>Always true.</returns>
        public bool AddLayer(ElementLayer layer)
        {
            // The layer is accepted and dropped because the textual form has no use for it;
            // returning true keeps the reader from treating this as a failure.
            return true;
        }

        /// <summary>
        /// Adds the cardinality for the templated type based on the variable name.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="cardinality">The cardinality.</param>
        /// <returns>True on success.</returns>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            // The template adders report failures against UId, so if UId was not added before them
            // the error info carries a null UId.
            if (string.IsNullOrEmpty(variableName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            // Zero is accepted as a cardinality; only negative values are rejected.
            if (cardinality < 0)
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            // Duplicate variable names are not merged, so two calls with the same name leave two
            // entries in the list.
            TemplateCardinalities.Add(new TemplateCardinalityData(new TemplateCardinalityCurrent()
            {
                Cardinality = cardinality,
                Name = variableName
            }));

            return true;
        }

        /// <summary>
        /// Adds the operation for the current variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>True on success.</returns>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            // Both the name and the operation must be non-empty, and each failure is logged as
            // UnexpectedValue.
            if (string.IsNullOrEmpty(variableName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            if (string.IsNullOrEmpty(operation))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.UnexpectedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            TemplateOperations.Add(new TemplateOperationData(new TemplateOperationCurrent()
            {
                Operation = operation,
                Name = variableName
            }));
            return true;
        }

        /// <summary>
        /// Adds the type for the current variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="ost">The ost.</param>
        /// <param name="isAuto">if set to <c>true</c> [is automatic].</param>
        /// <returns>True on success.</returns>
        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            // Unlike the cardinality and operation adders, a missing name or type here is logged
            // as AttributeMissing.
            if (string.IsNullOrEmpty(variableName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.AttributeMissing, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            if (ost == null)
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.AttributeMissing, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            // The type object is stored by reference, and isAuto is kept next to it unchanged.
            TemplateTypes.Add(new TemplateTypeData(new TemplateTypeCurrent()
            {
                Type = ost,
                Name = variableName,
                Auto = isAuto
            }));
            return true;
        }

        /// <summary>
        /// Adds the equation.
        /// </summary>
        /// <param name="valid">if set to <c>true</c> [valid].</param>
        /// <param name="equation">The equation.</param>
        /// <returns>True on success.</returns>
        public bool AddEquation(bool valid, string equation)
        {
            // An empty or null equation returns true without logging and leaves Equation
            // unchanged, so a part with no equation reads back Equation as null. A repeated
            // non-empty call replaces the earlier equation.
            if (string.IsNullOrEmpty(equation))
            {
                return true;
            }

            Equation = new EquationData(new EquationContainerCurrent() { Equation = equation, Valid = valid });
            return true;
        }

        /// <summary>
        /// Adds the position on the screen. (Nonsense for textual representation, but still available).
        /// </summary>
        /// <param name="start">if set to <c>true</c> [start].</param>
        /// <param name="heigth">The heigth.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The xpos.</param>
        /// <param name="ypos">The ypos.</param>
        /// <returns>Always true.</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            // The screen geometry is accepted and discarded, and all arguments are ignored.
            return true;
        }

        /// <summary>
        /// Adds the negation.
        /// </summary>
        /// <param name="pinName">Name of the negated connection (pin).</param>
        /// <returns>True on success.</returns>
        public bool AddNegationForConnection(string pinName)
        {
            // The same pin name can be added more than once; the list keeps duplicates in call
            // order.
            if (string.IsNullOrEmpty(pinName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.AttributeMissing, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            NegatedConnections.Add(new PinData(pinName));
            return true;
        }

        /// <summary>
        /// Adds the invisible for connection/pin.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns>True on success.</returns>
        public bool AddInvisibleForConnection(string pinName)
        {
            // This mirrors AddNegationForConnection but fills InvisibleConnections, so a pin can
            // appear in both lists.
            if (string.IsNullOrEmpty(pinName))
            {
                Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.AttributeMissing, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, UId));
                return false;
            }

            InvisibleConnections.Add(new PinData(pinName));
            return true;
        }

        /// <summary>
        /// Purges this instance.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool Purge()
        {
            // After Purge the list properties are null rather than empty, so consumers must not
            // enumerate them and any later Add call throws NullReferenceException.
            InvisibleConnections = null;
            NegatedConnections = null;
            Equation = null;
            TemplateOperations = null;
            TemplateCardinalities = null;
            TemplateTypes = null;

            // PartData is cleared last, and from then on UId and the other pass-through getters
            // return null.
            PartData = null;
            return true;
        }
    }
}
