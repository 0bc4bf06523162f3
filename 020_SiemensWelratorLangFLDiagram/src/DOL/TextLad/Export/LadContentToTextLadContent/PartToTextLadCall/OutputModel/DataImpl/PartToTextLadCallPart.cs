namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl {
    /// <summary>
    /// Defines call part element of a textual LAD element call.
    /// </summary>
    internal class PartToTextLadCallPart : Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface.IPartToTextLadCallPart, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface.IOutputModelPart, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface.IPurgeData {
        
        #region Implementation of IPartToTextLadCallPart
        /// <summary>
        /// Gets the call part name.
        /// </summary>
        public string CallPartName { get; private set; }
        
        /// <summary>
        /// Gets the unique id of the call part. This id may be used for
        /// LAD specific exchanges.
        /// </summary>
        public int UId { get; private set; }
        
        /// <summary>
        /// Gets the id of the comment list of the call part.
        /// </summary>
        public int CommentId { get; private set; }
        
        /// <summary>
        /// Sets the call part name.
        /// </summary>
        /// <param name="callPartName">is the new call part name.</param>
        /// <returns>flags success if the call part name has been set.</returns>
        public bool AddCallPartName(string callPartName) {
            // The stored name is the mapped instruction name, not the name passed in, so
            // CallPartName may differ from the argument. Calling this again replaces the earlier
            // name rather than adding a second one.
            CallPartName = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionNamesMapper.GetInstructionNewName(callPartName);
            return true;
        }
        
        /// <summary>
        /// Sets the unique id of the call part. This id may be used for LAD specific
        /// exchange data.
        /// </summary>
        /// <param name="uId">is the new unique id.</param>
        /// <returns>flags success if the unique id has been set.</returns>
        public bool AddUId(int uId) {
            // A later call overwrites the id, and the value is stored as given with no range or
            // uniqueness check, so keeping it unique is up to the caller.
            UId = uId;
            return true;
        }
        
        /// <summary>
        /// Sets the id of the comment list of a call part.
        /// </summary>
        /// <param name="commentId">is the new id of the comment list.</param>
        /// <returns>flags success if the id of the comment list has been set.</returns>
        public bool AddCommentId(int commentId) {
            // The comment list id is stored as given, and a later call replaces it.
            CommentId = commentId;
            return true;
        }
        
        /// <summary>
        /// Gets an enumerable list of call parameters to be added to a call part.
        /// </summary>
        public System.Collections.Generic.IList<Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface.ICallParameter> CallParameters { get; private set; } = new System.Collections.Generic.List<Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface.ICallParameter>();
        
        /// <summary>
        /// Gets an enumerable list of template values to be added to a call part.
        /// </summary>
        public System.Collections.Generic.IList<Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface.ITemplateValue> TemplateValues { get; private set; } = new System.Collections.Generic.List<Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface.ITemplateValue>();
        
        /// <summary>
        /// Adds a template value.
        /// </summary>
        /// <param name="key">is the name of a template value.</param>
        /// <param name="value">is the value of a template.</param>
        /// <param name="type">is the type of a template value.</param>
        /// <returns>flags success on adding a template value.</returns>
        public bool AddTemplateValue(string key, string value, string type = "") {
            Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.TemplateValue templateValue = new Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.TemplateValue(key, value, type);
            // Template values are appended without a key check, so the same key added twice gives
            // two entries in insertion order. The type defaults to an empty string when the caller
            // gives none.
            this.TemplateValues.Add(templateValue);
            return true;
        }
        
        /// <summary>
        /// Adds a call parameter without a name.
        /// </summary>
        /// <param name="kind">flags the kind of a call parameter.</param>
        /// <param name="direction">specifies the direction of a call parameter.</param>
        /// <param name="operand">gives the call operand.</param>
        /// <param name="negated">flags if the call parameter is negated.</param>
        /// <returns>flags success on adding a call parameter.</returns>
        public bool AddCallParameter(Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.ParameterKind kind, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.ParameterDirection direction, string operand, bool negated) {
            // An unnamed parameter is stored with an empty name rather than null, so consumers can
            // tell positional parameters from named ones by the kind passed in, not by a null
            // check on the name.
            return this.AddCallParameter(string.Empty, kind, direction, operand, negated);
        }
        
        /// <summary>
        /// Adds a named call parameter.
        /// </summary>
        /// <param name="name">gives the name of a called item.</param>
        /// <param name="direction">specifies the direction of a call parameter.</param>
        /// <param name="operand">gives the call operand.</param>
        /// <param name="negated">flags if the call parameter is negated.</param>
        /// <returns>flags success on adding a call parameter.</returns>
        public bool AddNamedCallParameter(string name, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.ParameterDirection direction, string operand, bool negated) {
            // The kind is fixed to ParameterKind.Name here, so a named parameter can never carry
            // another kind, while the unnamed overload leaves the kind to the caller.
            return this.AddCallParameter(name, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.ParameterKind.Name, direction, operand, negated);
        }
        #endregion

        #region Implementation of IPurgeData
        /// <summary>
        /// Purges exchange data.
        /// </summary>
        /// <returns>flags success if all data could be purged.</returns>
        public bool Purge() {
            // After this both lists are null, so any later AddTemplateValue, AddCallParameter or
            // AddNamedCallParameter call throws a NullReferenceException, and readers of
            // CallParameters or TemplateValues must handle null. Purge therefore belongs after the
            // last consumer of this part has read its parameters and template values.
            this.CallParameters = null;
            this.TemplateValues = null;
            return true;
        }
        #endregion
        
        /// <summary>
        /// Adds a call parameter.
        /// </summary>
        /// <param name="name">gives the name of a call parameter.</param>
        /// <param name="parameterKind">flags the kind of a call parameter.</param>
        /// <param name="parameterDirection">specifies the direction of a call parameter.</param>
        /// <param name="operand">gives the call operand.</param>
        /// <param name="negated">flags if the call parameter is negated.</param>
        /// <returns>flags success on adding a call parameter.</returns>
        private bool AddCallParameter(string name, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.ParameterKind parameterKind, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.ParameterDirection parameterDirection, string operand, bool negated) {
            // Parameters are appended in call order and never deduplicated or checked, so adding
            // the same name twice yields two entries. The result is always true, which callers
            // cannot use to detect a rejected parameter.
            this.CallParameters.Add(new Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.CallParameter(name, parameterKind, parameterDirection, operand, negated));
            return true;
        }
    }
}
