using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    /// <summary>
    /// Database for the creation of a part.
    /// </summary>
    internal class PartFromV11: BaseFromV11, IExchangePartV11, IUpdateAndFlushData
    {
        /// <summary>
        /// Interface to the database of the current part.
        /// </summary>
        private IExchangePartV12 m_ExchangePart;

        /// <summary>
        /// Database for a basic part (contains all data to create a basic FLD-part).
        /// </summary>
        private PartDataV11 m_PartData = new PartDataV11();

        /// <summary>
        /// Initializes a new instance of the <see cref="PartFromV11"/> class.
        /// The constructor takes a exchange part (interface to the database of a FLD-part) plus a dependency as parameters.
        /// </summary>
        /// <param name="exchangePart">exchange part (interface to the database of a FLD-part).</param>
        /// <param name="dependency">FLD-IO dependency.</param>
        /// <exception cref="ArgumentNullException"> thrown, if one of the parameters is zero (exchangePart == null) </exception>
        public PartFromV11(IExchangePartV12 exchangePart, IDependency dependency) : base(dependency)
        {
            // The exchange part is checked here because every Add call only buffers data, and the
            // first use of m_ExchangePart comes later, during the flush.
            if (exchangePart == null)
            {
                throw new ArgumentNullException("exchangePart");
            }

            // Buffered values reach this exchange part only when
            // IUpdateAndFlushData.UpdateAndFlushData runs, never from the individual Add methods.
            m_ExchangePart = exchangePart;
        }

        /// <summary>
        /// Gets the part data.
        /// </summary>
        /// <value>The part data.</value>
        protected PartDataV11 PartData
        {
            get
            {
                return m_PartData;
            }
        }

        /// <summary>
        /// Flushes the connections of the part data to the exchange interface.
        /// </summary>
        /// <returns>true, if success (no error - otherwise false)</returns>
        protected bool UpdateAndFlushConnections()
        {
            // The flags from every connection are combined with &=, so one rejected connection
            // makes the result false but does not stop the loop; the remaining connections are
            // still flushed.
            bool success = true;

            // The null check lets the flush continue with negations and templates even when the
            // part data holds no invisible-connection list.
            if (m_PartData.InvisibleConnections != null)
            {
                foreach (ConnectionToPartDataV11 connection in m_PartData.InvisibleConnections)
                {
                    // A connection to a call part parameter needs the call-part interface, so this
                    // branch relies on m_ExchangePart also being an IExchangeCallPartV12 whenever
                    // such an entry is present.
                    if (connection is ConnectionToCallPartParameterDataV11)
                    {
                        success &= ((IExchangeCallPartV12)m_ExchangePart).AddInvisibleForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        // Plain connections use the generic part interface, so any exchange part
                        // can take them.
                        success &= m_ExchangePart.AddInvisibleForConnection(connection.ConnectionName);
                    }
                }
            }

            if (m_PartData.NegatedConnections != null)
            {
                // Negations follow the same split as the invisible connections above: parameter
                // pins go through the call-part interface, all other pins through the part
                // interface.
                foreach (ConnectionToPartDataV11 connection in m_PartData.NegatedConnections)
                {
                    if (connection is ConnectionToCallPartParameterDataV11)
                    {
                        success &= ((IExchangeCallPartV12)m_ExchangePart).AddNegationForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        success &= m_ExchangePart.AddNegationForConnection(connection.ConnectionName);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Flushes the template cards and types of the part data to the exchange interface.
        /// </summary>
        /// <returns>true, if success (no error - otherwise false)</returns>
        protected bool UpdateAndFlushTemplateCardAndType()
        {
            // Unlike the connection flush, this loop stops at the first failing template, so later
            // templates are neither flushed nor reported.
            bool success = true;

            foreach (TemplateCardOrTypeV11 template in m_PartData.TemplateCardOrType)
            {
                string variableName = template.Name;
                // The expected kind comes from the gate library, not from the stored value, so an
                // int or string stored for the wrong kind is caught below.
                TemplateType templateType = this.GetTemplateTypeForNameV11(variableName);

                // A name that the gate family does not know yields TemplateType.None, which no
                // case matches, so that template is skipped silently and success stays true.
                switch (templateType)
                {
                    case TemplateType.NumericValue:
                        // error case: template card have to be an int value type
                        if (template.IntValue == null || !m_ExchangePart.AddTemplateCardinality(variableName, template.IntValue.GetValueOrDefault(-1)))
                        {
                            success = false;

                            this.Dependency.ErrorFeedback.LogPartError(
                                ErrorKind.WrongTemplateTypeInXMLFile,
                                ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, m_PartData.UId, null, null, null, null, variableName, template.IntValue.GetValueOrDefault(-1).ToString()));
                        }

                        break;
                    case TemplateType.Operation:
                        // error case: template card have to be an string value, containing the operation ('and' or 'or')
                        if (!m_ExchangePart.AddTemplateOperation(variableName, template.StringValue))
                        {
                            success = false;

                            this.Dependency.ErrorFeedback.LogPartError(
                                ErrorKind.WrongTemplateTypeInXMLFile,
                                ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, m_PartData.UId, null, null, null, null, variableName, template.StringValue));
                        }

                        break;
                    case TemplateType.DataType:
                        // The type is built from its name alone, starting from an uninitialized
                        // type class with 0 as the numeric argument, and the exchange interface
                        // decides whether that name is acceptable.
                        ISplSwType templateSwType = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.uninitialized, 0, template.StringValue);

                        if (!m_ExchangePart.AddTemplateType(variableName, templateSwType, false))
                        {
                            success = false;

                            this.Dependency.ErrorFeedback.LogPartError(
                                ErrorKind.WrongTemplateTypeInXMLFile,
                                ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, m_PartData.UId, null, null, null, null, variableName, template.StringValue));
                        }

                        break;
                }

                // The check sits after the switch so that each failure is logged once before the
                // loop ends.
                if (!success)
                {
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Gets the type of the template for name v11. The type will be searched in the GateLibrary (FLDGateLib) for the suiting name and will return the found type, or templateTypeNone if not present.
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        /// <returns>The suiting data type for the templateName, e. g. Cardinality.</returns>
        protected virtual TemplateType GetTemplateTypeForNameV11(string templateName)
        {
            // The lookup uses the gate name that was buffered by AddGate, so a template can only
            // be classified once the gate of the part is known.
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGate gate = this.Dependency.GateLib.Get(m_PartData.Gate);

            // A missing gate, family or parameter list counts as no match, so every template name
            // then resolves to TemplateType.None.
            if (gate != null && gate.Family != null && gate.Family.TemplateParameterInfo != null)
            {
                foreach (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFamilyTemplateInfo templateInfo in gate.Family.TemplateParameterInfo)
                {
                    // Names are compared exactly and case-sensitively; the first matching entry
                    // wins if a family lists a name twice.
                    if (templateInfo.Name == templateName)
                    {
                        return templateInfo.Type;
                    }
                }
            }

            // None is returned when nothing matches, and UpdateAndFlushTemplateCardAndType skips
            // such templates.
            return TemplateType.None;
        }

        /// <summary>
        /// Flushes the disabled ENO flag of the part data.
        /// </summary>
        /// <returns>true, if success (no error - otherwise false)</returns>
        protected bool UpdateAndFlushDisabledENOFlag()
        {
            // An absent flag is flushed as false, so the exchange part always receives an explicit
            // disable-ENO value, even when the file holds none.
            return m_ExchangePart.AddDisableENO(m_PartData.DisableENO.HasValue ? m_PartData.DisableENO.Value : false);
        }

        #region IExchangePartV11 Members

        /// <summary>
        /// Adds the uId.
        /// </summary>
        /// <param name="uId">The uId.</param>
        /// <returns></returns>
        public bool AddUId(int uId)
        {
            bool success = true;
            // A second call overwrites the earlier value; only the last uId is flushed.
            m_PartData.UId = uId;

            return success;
        }

        /// <summary>
        /// Adds the gate.
        /// </summary>
        /// <param name="gate">The gate.</param>
        /// <returns></returns>
        public bool AddGate(string gate)
        {
            bool success = true;
            m_PartData.Gate = gate;

            return success;
        }

        /// <summary>
        /// Adds the comment id. Caution: supported only until version 11.
        /// </summary>
        /// <param name="commentId">The comment id.</param>
        /// <returns></returns>
        public bool AddCommentId(int commentId)
        {
            bool success = true;
            m_PartData.CommentId = commentId;

            return success;
        }

        /// <summary>
        /// Adds the comment string. Caution: supported only until version 11.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <returns></returns>
        public bool AddCommentString(string comment)
        {
            bool success = true;
            m_PartData.CommentString = comment;

            return success;
        }

        /// <summary>
        /// Adds the template operation.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="operation">The operation.</param>
        /// <returns></returns>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool success = true;
            // The values are stored under swapped names: the variable name goes into Name and the
            // operation string into PinName.
            m_PartData.TemplateOperation.Add(new TemplateOperationV11()
            {
                Name = variableName,
                PinName = operation
            });

            return success;
        }

        /// <summary>
        /// Adds the template.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="intValue">The int value.</param>
        /// <returns></returns>
        public bool AddTemplate(string variableName, int intValue)
        {
            bool success = true;
            // Integer templates leave StringValue null, which tells them apart from string
            // templates in UpdateAndFlushTemplateCardAndType.
            m_PartData.TemplateCardOrType.Add(new TemplateCardOrTypeV11()
            {
                Name = variableName,
                IntValue = intValue,
                StringValue = null
            });

            return success;
        }

        /// <summary>
        /// Adds the template.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="stringValue">The string value.</param>
        /// <returns></returns>
        public bool AddTemplate(string variableName, string stringValue)
        {
            bool success = true;
            // String templates leave IntValue null, so a NumericValue template given as a string
            // is reported as a wrong template type during the flush.
            m_PartData.TemplateCardOrType.Add(new TemplateCardOrTypeV11()
            {
                Name = variableName,
                IntValue = null,
                StringValue = stringValue
            });

            return success;
        }

        /// <summary>
        /// Adds the equation.
        /// </summary>
        /// <param name="valid">if set to <c>true</c> [valid].</param>
        /// <param name="equation">The equation.</param>
        /// <returns></returns>
        public bool AddEquation(bool valid, string equation)
        {
            bool success = true;
            // Each call replaces the previous equation; only the last one is kept.
            m_PartData.Equation = new EquationContainerV11()
            {
                Valid = valid,
                Equation = equation
            };

            return success;
        }

        /// <summary>
        /// Adds the view info.
        /// </summary>
        /// <param name="start">if set to <c>true</c> [start].</param>
        /// <param name="heigth">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The x pos.</param>
        /// <param name="ypos">The y pos.</param>
        /// <returns></returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool success = true;
            // The view info is stored as one record, so a later call replaces all five values
            // together.
            m_PartData.ViewInfo = new ViewInfoDataV11()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return success;
        }

        /// <summary>
        /// Adds the negation for connection.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns></returns>
        public bool AddNegationForConnection(string pinName)
        {
            bool success = true;
            // Duplicate pin names are kept; each entry produces its own AddNegationForConnection
            // call when the data is flushed.
            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV11()
                                            {
                                                ConnectionName = pinName
                                            }); // no connection from or to part

            return success;
        }

        /// <summary>
        /// Adds the invisible for connection.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns></returns>
        public bool AddInvisibleForConnection(string pinName)
        {
            bool success = true;
            // Duplicate pin names are kept; each entry produces its own AddInvisibleForConnection
            // call when the data is flushed.
            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV11()
                                            {
                                                ConnectionName = pinName
                                            }); // no connection from or to part

            return success;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;
            m_PartData.Layer = layer;

            return success;
        }

        /// <summary>
        /// Adds the disable ENO flag.
        /// </summary>
        /// <param name="disableENO">if set to <c>true</c> [disable ENO].</param>
        /// <returns></returns>
        public bool AddDisableENO(bool disableENO)
        {
            bool success = true;
            m_PartData.DisableENO = disableENO;

            return success;
        }
        #endregion

        #region IUpdateAndFlushData Members

        /// <summary>
        /// Check the consistency of the new part and flushes its data to the exchange interface.
        /// </summary>
        /// <returns></returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool success = true;

            // CheckConsistency runs before anything is handed on, so every value flushed below has
            // already passed through it.
            m_PartData.CheckConsistency(true);

            // The ENO flag is always flushed, unlike the optional values below, which are skipped
            // when absent.
            success &= this.UpdateAndFlushDisabledENOFlag();

            if (m_PartData.CommentId != null)
            {
                success &= m_ExchangePart.AddCommentId(m_PartData.CommentId.Value);
            }

            // An empty comment string is treated like a missing one and is not passed on.
            if (m_PartData.CommentString != null && (m_PartData.CommentString.Length > 0))
            {
                success &= m_ExchangePart.AddCommentString(m_PartData.CommentString);
            }

            if (m_PartData.Equation != null)
            {
                success &= m_ExchangePart.AddEquation(m_PartData.Equation.Valid, m_PartData.Equation.Equation);
            }

            // An empty gate name is treated like a missing one and is not passed on.
            if (m_PartData.Gate != null && (m_PartData.Gate.Length > 0))
            {
                success &= m_ExchangePart.AddGate(m_PartData.Gate);
            }

            if (m_PartData.Layer != null)
            {
                success &= m_ExchangePart.AddLayer(m_PartData.Layer.Value);
            }

            // Connection flags go out after the gate and layer and before the templates.
            success &= this.UpdateAndFlushConnections();

            if (m_PartData.TemplateOperation != null)
            {
                foreach (TemplateOperationV11 templateOperation in m_PartData.TemplateOperation)
                {
                    // The stored fields are handed on in the order PinName, Name, which restores
                    // the order in which AddTemplateOperation received them.
                    success &= m_ExchangePart.AddTemplateOperation(templateOperation.PinName, templateOperation.Name);
                }
            }

            // Templates are flushed after the gate has been passed on; their classification reads
            // the gate from the buffered part data.
            success &= this.UpdateAndFlushTemplateCardAndType();

            // The uId is flushed near the end, after all other part data except the view info.
            if (m_PartData.UId != null)
            {
                success &= m_ExchangePart.AddUId(m_PartData.UId.Value);
            }

            if (m_PartData.ViewInfo != null)
            {
                var info = m_PartData.ViewInfo;
                success &= m_ExchangePart.AddViewInfo(info.Start, info.Heigth, info.Width, info.XPos, info.YPos);
            }

            return success;
        }

        #endregion
    }
}
