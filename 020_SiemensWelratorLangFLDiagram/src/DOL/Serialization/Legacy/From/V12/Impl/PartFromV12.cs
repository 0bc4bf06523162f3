using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using ST = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    /// <summary>
    /// Represents a function block diagram  part in version V12.
    /// </summary>
    internal class PartFromV12 : BaseFromV12, IExchangePartV12, IUpdateAndFlushData
    {
        #region Private fields

        /// <summary>
        /// Target for the current version; UpdateAndFlushConnections casts it to call-part
        /// interfaces when a connection belongs to a call-part parameter.
        /// </summary>
        private IExchangePartV14 m_ExchangePart;
        /// <summary>
        /// Values collected by the Add methods; nothing reaches the target until UpdateAndFlushData
        /// runs.
        /// </summary>
        private PartDataV12 m_PartData = new PartDataV12();

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangePart">A reference to an exchange object for the current version.</param>
        /// <param name="dependency">A reference to the dependency providing methods for referencing structures.</param>
        public PartFromV12(IExchangePartV14 exchangePart, IDependencyV12 dependency)
            : base(dependency)
        {
            if (exchangePart == null)
            {
                throw new ArgumentNullException("exchangePart");
            }
            m_ExchangePart = exchangePart;
        }

        /// <summary>
        /// Gets the part data.
        /// </summary>
        /// <value>The part data.</value>
        protected PartDataV12 PartData
        {
            get
            {
                return m_PartData;
            }
        }

        /// <summary>
        /// Updates and flushes the connection part data.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        protected bool UpdateAndFlushConnections()
        {
            bool result = true;

            // Invisible connections are written before negated ones; each entry is sent through
            // the call-part interface when it is a call-part parameter connection.
            if (m_PartData.InvisibleConnections != null)
            {
                foreach (ConnectionToPartDataV12 invisibleConnectionData in m_PartData.InvisibleConnections)
                {
                    // Such entries come only from a part that is also a call part; for any other
                    // target the cast throws InvalidCastException.
                    if (invisibleConnectionData is ConnectionToCallPartParameterDataV12)
                    {
                        // The cast here is to the V14 call-part interface.
                        result &= ((IExchangeCallPartV14)m_ExchangePart).AddInvisibleForParameterConnection(invisibleConnectionData.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddInvisibleForConnection(invisibleConnectionData.ConnectionName);
                    }
                }
            }
            if (m_PartData.NegatedConnections != null)
            {
                foreach (ConnectionToPartDataV12 negatedConnectionData in m_PartData.NegatedConnections)
                {
                    if (negatedConnectionData is ConnectionToCallPartParameterDataV12)
                    {
                        // The cast here is to the V14 call-part interface.
                        result &= ((IExchangeCallPartV14)m_ExchangePart).AddNegationForParameterConnection(negatedConnectionData.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddNegationForConnection(negatedConnectionData.ConnectionName);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Updates and flushes the template variables.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        protected bool UpdateAndFlushTemplateVariables()
        {
            bool result = true;

            // Template values are written by kind: operations, then cardinalities, then types,
            // each in the order they were added.
            if (m_PartData.TemplateOperations != null)
            {
                foreach (TemplateOperationV12 templateOperation in m_PartData.TemplateOperations)
                {
                    result &= m_ExchangePart.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }
            if (m_PartData.TemplateCardinalities != null)
            {
                foreach (TemplateCardinalityV12 templateCardinalities in m_PartData.TemplateCardinalities)
                {
                    result &= m_ExchangePart.AddTemplateCardinality(templateCardinalities.Name, templateCardinalities.Cardinality);
                }
            }
            if (m_PartData.TemplateTypes != null)
            {
                foreach (TemplateTypeV12 templateType in m_PartData.TemplateTypes)
                {
                    // The Auto flag is passed with the type and marks a type to be shown as Auto
                    // in the BRIVOBEX representation.
                    result &= m_ExchangePart.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
                }
            }
            return result;
        }

        /// <summary>
        /// Updates and flushes the layer.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        protected bool UpdateAndFlushLayer()
        {
            bool result = true;

            // Nothing is written when no layer was set, so the target keeps its own default.
            if (m_PartData.Layer.HasValue)
            {
                result &= m_ExchangePart.AddLayer(m_PartData.Layer.Value);
            }
            return result;
        }

        /// <summary>
        /// Updates and flushes the disabled eno flag.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        protected bool UpdateAndFlushDisabledENOFlag()
        {
            bool result = true;

            if (m_PartData.DisableENO.HasValue)
            {
                result &= m_ExchangePart.AddDisableENO(m_PartData.DisableENO.Value);
            }
            return result;
        }

        /// <summary>
        /// Adds the ID.
        /// </summary>
        /// <param name="uId">The ID.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddUId(int uId)
        {
            bool result = true;
            m_PartData.UId = uId;

            return result;
        }

        /// <summary>
        /// Adds the gate.
        /// </summary>
        /// <param name="gate">The gate.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddGate(string gate)
        {
            bool result = true;
            m_PartData.Gate = gate;

            return result;
        }

        /// <summary>
        /// Adds whether the eno is disabled.
        /// </summary>
        /// <param name="disableENO">The disable ENO flag.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddDisableENO(bool disableENO)
        {
            bool result = true;
            m_PartData.DisableENO = disableENO;

            return result;
        }

        /// <summary>
        /// Adds the comment id.
        /// </summary>
        /// <param name="commentId">The comment id.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddCommentId(int commentId)
        {
            bool result = true;
            m_PartData.CommentId = commentId;

            return result;
        }

        /// <summary>
        /// Adds the comment string.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddCommentString(string comment)
        {
            bool result = true;
            m_PartData.CommentString = comment;

            return result;
        }

        /// <summary>
        /// Adds a template operation for a template variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="operation">The operation of the template variable.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool result = true;

            // The lists are used without a null check, so PartDataV12 is relied on to create them;
            // each call appends, so duplicate names are kept.
            m_PartData.TemplateOperations.Add(new TemplateOperationV12()
            {
                Name = variableName,
                Operation = operation
            });

            return result;
        }

        /// <summary>
        /// Adds the type of the template variable.
        /// </summary>
        /// <param name="variableName">Name of the template variable.</param>
        /// <param name="ost">The type of the template variable.</param>
        /// <param name="isAuto">Flag that signals if the type should be an Auto type into the BRIVOBEX representation.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddTemplateType(string variableName, ST.ISplSwType ost, bool isAuto)
        {
            bool result = true;

            m_PartData.TemplateTypes.Add(new TemplateTypeV12()
            {
                Name = variableName,
                Type = ost,
                Auto = isAuto
            });

            return result;
        }

        /// <summary>
        /// Adds a cardinality to a template parameter.
        /// </summary>
        /// <param name="variableName">Name of the parameter.</param>
        /// <param name="cardinality">The cardinality.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool result = true;

            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV12()
            {
                Name = variableName,
                Cardinality = cardinality
            });

            return result;
        }

        /// <summary>
        /// Adds the equation.
        /// </summary>
        /// <param name="valid">The valid.</param>
        /// <param name="equation">The equation.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddEquation(bool valid, string equation)
        {
            bool result = true;

            // A later call replaces the earlier equation, so only the last one is written.
            m_PartData.Equation = new EquationContainerV12()
            {
                Valid = valid,
                Equation = equation
            };

            return result;
        }

        /// <summary>
        /// Adds the view info.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <param name="heigth">The heigth.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The XPOS.</param>
        /// <param name="ypos">The YPOS.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool result = true;

            // Only the last view info is kept; height is passed under the field name Heigth as it
            // stands.
            m_PartData.ViewInfo = new ViewInfoDataV12()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return result;
        }

        /// <summary>
        /// Adds the display the negation of a pin.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns>
        /// True or false.
        /// </returns>
        public bool AddNegationForConnection(string pinName)
        {
            bool result = true;

            // Always a plain part connection here; call-part parameter entries are handled by the
            // base flush when they are of the derived type.
            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV12()
            {
                ConnectionName = pinName
            });

            return result;
        }

        /// <summary>
        /// Adds the make a pin invisible.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <returns>
        /// True or false.
        /// </returns>
        public bool AddInvisibleForConnection(string pinName)
        {
            bool result = true;

            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV12()
            {
                ConnectionName = pinName
            });

            return result;
        }

        /// <summary>
        /// Adds a layer to the part.
        /// </summary>
        /// <param name="layer">The layer to set.</param>
        /// <returns>
        /// True if succeeded, false otherwise.
        /// </returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;
            m_PartData.Layer = layer;
            return result;
        }

        #region IUpdateandFlushData implementations

        /// <summary>
        /// Updates and flushes the stored data to the target interface.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // Passes true for a plain part; the instruction part passes false for the same data.
            m_PartData.CheckConsistency(true);

            result &= UpdateAndFlushDisabledENOFlag();
            result &= UpdateAndFlushLayer();

            if (m_PartData.CommentId.HasValue)
            {
                result &= m_ExchangePart.AddCommentId(m_PartData.CommentId.Value);
            }
            if (!string.IsNullOrEmpty(m_PartData.CommentString))
            {
                result &= m_ExchangePart.AddCommentString(m_PartData.CommentString);
            }
            if (m_PartData.Equation != null)
            {
                result &= m_ExchangePart.AddEquation(m_PartData.Equation.Valid, m_PartData.Equation.Equation);
            }
            // The gate is written only by the plain part flush, after the equation and before the
            // connections.
            if (!string.IsNullOrEmpty(m_PartData.Gate))
            {
                result &= m_ExchangePart.AddGate(m_PartData.Gate);
            }
            result &= UpdateAndFlushConnections();
            result &= UpdateAndFlushTemplateVariables();
            // UId is written after connections and template variables and before view info.
            if (m_PartData.UId.HasValue)
            {
                result &= m_ExchangePart.AddUId(m_PartData.UId.Value);
            }
            if (m_PartData.ViewInfo != null)
            {
                ViewInfoDataV12 viewInfoData = m_PartData.ViewInfo;
                result &= m_ExchangePart.AddViewInfo(viewInfoData.Start, viewInfoData.Heigth, viewInfoData.Width, viewInfoData.XPos, viewInfoData.YPos);
            }

            return result;
        }

        #endregion
    }
}
