/*
 * Collects the data of one part through Add methods that each check their input and either log a
 * part error and return false, or store the value and return true. Scalar values are overwritten
 * on each call, while template types, cardinalities, operations and pin names are appended to
 * lists, so repeated calls add repeated entries. One object serves as the exchange view, the data
 * view and the output view, and the output view casts each stored list to the output interfaces.
 * Purge drops the lists and the equation once the data is no longer needed.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    /// <summary>
    /// All the interfaces are implemented on one object, so every view reads and writes the same
    /// state.
    /// </summary>
    internal class FldPart : IExchangePartToTextLadCallPart, IPartData, IPurgeData, IPartFldElement<IExchangePartToTextLadCallPart, IPartData>, IPartOutput, IOutputModelPart
    {
        #region Properties
        
        /// <summary>
        /// Supplies the error logger used by each failing Add method; the constructor rejects null,
        /// so the logging calls need no check.
        /// </summary>
        protected IPartFldElementServices Services { get; }

        /// <summary>
        /// Null until AddUId is called, and every error record is built from this value, so errors
        /// logged before AddUId carry no part id.
        /// </summary>
        public int? UId { get; private set; }
        public string Gate { get; private set; }
        public bool? DisableENO { get; private set; }
        public int? CommentId { get; private set; }
        public string CommentString { get; private set; }
        public IEquationData Equation { get; private set; }
        
        /// <summary>
        /// Both element views return this instance itself, so a write through the exchange view is
        /// seen at once through the data view.
        /// </summary>
        IExchangePartToTextLadCallPart IPartFldElement<IExchangePartToTextLadCallPart, IPartData>.Exchange => this;
        IPartData IPartFldElement<IExchangePartToTextLadCallPart, IPartData>.Access => this;
        
        /// <summary>
        /// Cast converts the items only when the sequence is enumerated, so an item that lacks the
        /// output interface fails at that point and not here.
        /// </summary>
        IEnumerable<ITemplateTypeOutput> IPartOutput.TemplateTypes => TemplateTypes.Cast<ITemplateTypeOutput>();
        IEnumerable<ITemplateCardinalityOutput> IPartOutput.TemplateCardinalities => TemplateCardinalities.Cast<ITemplateCardinalityOutput>();
        IEnumerable<ITemplateOperationOutput> IPartOutput.TemplateOperations => TemplateOperations.Cast<ITemplateOperationOutput>();
        /// <summary>
        /// Casting a null reference yields null, so this returns null until AddEquation succeeds.
        /// </summary>
        IEquationOutput IPartOutput.Equation => (IEquationOutput)Equation;
        IEnumerable<IPinOutput> IPartOutput.NegatedConnections => NegatedConnections.Cast<IPinOutput>();
        IEnumerable<IPinOutput> IPartOutput.InvisibleConnections => InvisibleConnections.Cast<IPinOutput>();

        /// <summary>
        /// Lists start empty and are filled by the Add methods, and the public setters can replace
        /// them.
        /// </summary>
        public IList<ITemplateTypeData> TemplateTypes { get; set; } = new List<ITemplateTypeData>();

        public IList<ITemplateCardinalityData> TemplateCardinalities { get; set; } = new List<ITemplateCardinalityData>();

        public IList<ITemplateOperationData> TemplateOperations { get; set; } = new List<ITemplateOperationData>();

        public IList<IPinData> NegatedConnections { get; set; } = new List<IPinData>();

        public IList<IPinData> InvisibleConnections { get; set; } = new List<IPinData>();

        #endregion

        #region constructors & overrides

        public FldPart(IPartFldElementServices services)
        {
            this.Services = services ?? throw new ArgumentNullException(nameof(services));
        }
        
        /// <summary>
        /// Overwrites any earlier value and always returns true.
        /// </summary>
        public bool AddUId(int uId)
        {
            this.UId = uId;
            return true;
        }

        /// <summary>
        /// This setter and the three that follow store whatever is passed, including null or empty
        /// strings, and always return true.
        /// </summary>
        public bool AddGate(string gate)
        {
            this.Gate = gate;
            return true;
        }

        public bool AddDisableENO(bool disableENO)
        {
            this.DisableENO = disableENO;
            return true;
        }

        public bool AddCommentId(int commentId)
        {
            this.CommentId = commentId;
            return true;
        }

        public bool AddCommentString(string comment)
        {
            this.CommentString = comment;
            return true;
        }

        /// <summary>
        /// An empty variable name or a negative cardinality is logged and returns false without
        /// adding anything, while zero is accepted; for example ("N", 0) appends one entry and
        /// ("N", -1) appends none.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            if (String.IsNullOrEmpty(variableName))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.ArgumentIsNull, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            if(cardinality < 0)
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.ArgumentIsNull, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            // Each call appends, so the same variable name given twice gives two entries.
            TemplateCardinalities.Add(new TemplateCardinalityData(variableName, cardinality));

            return true;
        }

        /// <summary>
        /// Both strings must be non-empty, and the first failing check returns at once, so each
        /// call logs at most one error.
        /// </summary>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            if (String.IsNullOrEmpty(variableName))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.ArgumentIsNull, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            if (String.IsNullOrEmpty(operation))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.ArgumentIsNull, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            TemplateOperations.Add(new TemplateOperationData(variableName, operation));

            return true;
        }

        /// <summary>
        /// Requires a non-empty name and a non-null type, and stores isAuto as given.
        /// </summary>
        public bool AddTemplateType(
            string variableName,
            ISplSwType type,
            bool isAuto)
        {
            if (String.IsNullOrEmpty(variableName))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.ArgumentIsNull, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            if (type == null)
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.ArgumentIsNull, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            TemplateTypes.Add(new TemplateTypeData(variableName, type, isAuto));

            return true;
        }

        /// <summary>
        /// Unlike the other Add methods this also rejects whitespace-only text. The valid flag is
        /// stored with the text without being checked, and a later call replaces the earlier
        /// equation instead of adding a second one.
        /// </summary>
        public bool AddEquation(bool valid, string equation)
        {
            if (String.IsNullOrWhiteSpace(equation))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(
                    ErrorKind.StringlLiteralIsEmpty,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            this.Equation = new Equation(equation, valid);

            return true;
        }

        /// <summary>
        /// Appends the pin name to NegatedConnections and keeps repeats; an empty name is logged
        /// and refused.
        /// </summary>
        public bool AddNegationForConnection(string pinName)
        {
            if (String.IsNullOrEmpty(pinName))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(
                    ErrorKind.StringlLiteralIsEmpty,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            NegatedConnections.Add(new PinData(pinName));

            return true;
        }

        /// <summary>
        /// Works like AddNegationForConnection but appends to InvisibleConnections.
        /// </summary>
        public bool AddInvisibleForConnection(string pinName)
        {
            if (String.IsNullOrEmpty(pinName))
            {
                this.Services.ErrorLogger.FLDErrorFeedback.LogPartError(
                    ErrorKind.StringlLiteralIsEmpty,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, this.UId, null, null, null, null, null, null, null, null, null, null, null));
                return false;
            }

            InvisibleConnections.Add(new PinData(pinName));

            return true;
        }

        /// <summary>
        /// Sets every list and the equation to null so they can be released, keeps the scalar
        /// values such as UId and Gate, and always returns true.
        /// </summary>
        public bool Purge()
        {
            InvisibleConnections = null;
            NegatedConnections = null;
            Equation = null;
            TemplateOperations = null;
            TemplateCardinalities = null;
            TemplateTypes = null;

            return true;
        }
        #endregion

    }
}
