/*
 * Buffers the attributes of a diagram part received through the V14 exchange interface and replays
 * them onto a current-version part. The Add methods store values in a PartDataV14 container,
 * replacing single values and appending to the connection and template lists, and return true.
 * UpdateAndFlushData runs the consistency check and then forwards every set value to the current
 * part. The PartData property and the protected helpers for ENO flag, layer, connections and
 * template variables let derived wrappers reuse the same buffer and forwarding steps in their own
 * flush.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    internal class PartFromV14 : BaseFromV14, IExchangePartV14, IUpdateAndFlushDataFromV14
    {
        /// <summary>
        /// This is the target of every forwarded value; no Add method of this class writes to it
        /// directly.
        /// </summary>
        private readonly IExchangePartCurrent m_ExchangePart;
        private readonly PartDataV14 m_PartData = new PartDataV14();

        /// <summary>
        /// Gives derived wrappers access to the buffered part data so that their flush can forward
        /// the shared attributes.
        /// </summary>
        protected PartDataV14 PartData { get { return m_PartData; } }

        public PartFromV14(IExchangePartCurrent exchangePart, IDependencyFromV14 dependency) : base(dependency)
        {
            if (exchangePart == null) throw new ArgumentNullException("exchangePart");
            m_ExchangePart = exchangePart;
        }

        /// <summary>
        /// Replays the buffered invisible pins and then the negated pins, each list in recorded
        /// order. Entries of the call-part parameter type go through the call-part interface, so
        /// for those entries the current part must implement IExchangeCallPartCurrent, or the cast
        /// throws InvalidCastException. All other entries use the plain part methods.
        /// </summary>
        protected Boolean UpdateAndFlushConnections()
        {
            var result = true;

            // A null list is skipped; an empty list forwards nothing and leaves result true.
            if (m_PartData.InvisibleConnections != null)
            {
                foreach (var connection in m_PartData.InvisibleConnections)
                {
                    if (connection is ConnectionToCallPartParameterDataV14)
                    {
                        // Invisible parameter connections go through the current call-part interface,
                        // as negated ones do.
                        result &= ((IExchangeCallPartCurrent)m_ExchangePart).AddInvisibleForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddInvisibleForConnection(connection.ConnectionName);
                    }
                }
            }
            if (m_PartData.NegatedConnections != null)
            {
                foreach (var connection in m_PartData.NegatedConnections)
                {
                    if (connection is ConnectionToCallPartParameterDataV14)
                    {
                        result &= ((IExchangeCallPartCurrent)m_ExchangePart).AddNegationForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddNegationForConnection(connection.ConnectionName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Forwards template operations, then cardinalities, then types, each in recorded order.
        /// Every forward is attempted, and the result is false if any single one returned false.
        /// </summary>
        protected Boolean UpdateAndFlushTemplateVariables()
        {
            var result = true;

            if (m_PartData.TemplateOperations != null)
            {
                foreach (var templateOperation in m_PartData.TemplateOperations)
                {
                    result &= m_ExchangePart.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }
            if (m_PartData.TemplateCardinalities != null)
            {
                foreach (var templateCardinality in m_PartData.TemplateCardinalities)
                {
                    result &= m_ExchangePart.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
                }
            }
            if (m_PartData.TemplateTypes != null)
            {
                foreach (var templateType in m_PartData.TemplateTypes)
                {
                    result &= m_ExchangePart.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards the layer only if one was recorded; otherwise it returns true without touching
        /// the current part.
        /// </summary>
        protected Boolean UpdateAndFlushLayer()
        {
            var result = true;

            if (m_PartData.Layer != null) result &= m_ExchangePart.AddLayer(m_PartData.Layer.Value);

            return result;
        }

        /// <summary>
        /// Forwards the ENO-disable flag only if AddDisableENO was called; otherwise it returns
        /// true.
        /// </summary>
        protected Boolean UpdateAndFlushDisabledENOFlag()
        {
            var result = true;

            if (m_PartData.DisableENO != null) result &= m_ExchangePart.AddDisableENO(m_PartData.DisableENO.Value);

            return result;
        }

        #region IExchangePartV14 Members

        /// <summary>
        /// Like every Add method here, this only buffers the value and reports success; a later
        /// call overwrites it.
        /// </summary>
        public Boolean AddUId(Int32 uId)
        {
            var result = true;

            m_PartData.UId = uId;

            return result;
        }

        public Boolean AddGate(String gate)
        {
            var result = true;

            m_PartData.Gate = gate;

            return result;
        }

        public Boolean AddDisableENO(Boolean disableENO)
        {
            var result = true;

            m_PartData.DisableENO = disableENO;

            return result;
        }

        public Boolean AddCommentId(Int32 commentId)
        {
            var result = true;

            m_PartData.CommentId = commentId;

            return result;
        }

        public Boolean AddCommentString(String comment)
        {
            var result = true;

            m_PartData.CommentString = comment;

            return result;
        }

        /// <summary>
        /// Template entries are appended, so repeated variable names produce repeated entries, and
        /// each one is forwarded separately at flush time.
        /// </summary>
        public Boolean AddTemplateOperation(String variableName, String operation)
        {
            var result = true;

            m_PartData.TemplateOperations.Add(
                new TemplateOperationV14
                {
                    Name      = variableName,
                    Operation = operation
                });

            return result;
        }

        public Boolean AddTemplateType(String variableName, ISplSwType ost, Boolean isAuto)
        {
            var result = true;

            m_PartData.TemplateTypes.Add(
                new TemplateTypeV14
                {
                    Name = variableName,
                    Type = ost,
                    Auto = isAuto
                });

            return result;
        }

        public Boolean AddTemplateCardinality(String variableName, Int32 cardinality)
        {
            var result = true;

            m_PartData.TemplateCardinalities.Add(
                new TemplateCardinalityV14
                {
                    Name        = variableName,
                    Cardinality = cardinality
                });

            return result;
        }

        /// <summary>
        /// Validity and text are kept together as one object, which replaces any earlier equation.
        /// </summary>
        public Boolean AddEquation(Boolean valid, String equation)
        {
            var result = true;

            m_PartData.Equation = new EquationContainerV14
            {
                Valid = valid,
                Equation = equation
            };

            return result;
        }

        /// <summary>
        /// View geometry is stored as one object, so a second call replaces the first entirely.
        /// </summary>
        public Boolean AddViewInfo(Boolean start, Int32 heigth, Int32 width, Int32 xpos, Int32 ypos)
        {
            var result = true;

            m_PartData.ViewInfo = new ViewInfoDataV14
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
        /// This always records a plain part connection, so the entry is later forwarded through
        /// AddNegationForConnection rather than the parameter variant.
        /// </summary>
        public Boolean AddNegationForConnection(String pinName)
        {
            var result = true;

            m_PartData.NegatedConnections.Add(
                new ConnectionToPartDataV14
                {
                    ConnectionName = pinName
                });

            return result;
        }

        /// <summary>
        /// As with negation, the entry is a plain part connection and is forwarded through
        /// AddInvisibleForConnection.
        /// </summary>
        public Boolean AddInvisibleForConnection(String pinName)
        {
            var result = true;

            m_PartData.InvisibleConnections.Add(
                new ConnectionToPartDataV14
                {
                    ConnectionName = pinName
                });

            return result;
        }

        public Boolean AddLayer(ElementLayer layer)
        {
            var result = true;

            m_PartData.Layer = layer;

            return result;
        }

        #endregion

        #region IUpdateAndFlushDataFromV14 Members

        /// <summary>
        /// Unlike the derived instruction part, this flush also forwards the gate. The order is ENO
        /// flag, layer, comment id, comment string, equation, gate, connections, template
        /// variables, UId, view info. Every step runs regardless of earlier failures.
        /// </summary>
        Boolean IUpdateAndFlushDataFromV14.UpdateAndFlushData()
        {
            var result = true;

            m_PartData.CheckConsistency(true);

            result &= UpdateAndFlushDisabledENOFlag();
            result &= UpdateAndFlushLayer();
            if (m_PartData.CommentId != null) result &= m_ExchangePart.AddCommentId(m_PartData.CommentId.Value);
            // Empty strings count as unset for both the comment and the gate.
            if (!String.IsNullOrEmpty(m_PartData.CommentString)) result &= m_ExchangePart.AddCommentString(m_PartData.CommentString);
            if (m_PartData.Equation != null) result &= m_ExchangePart.AddEquation(m_PartData.Equation.Valid, m_PartData.Equation.Equation);
            if (!String.IsNullOrEmpty(m_PartData.Gate)) result &= m_ExchangePart.AddGate(m_PartData.Gate);
            result &= UpdateAndFlushConnections();
            result &= UpdateAndFlushTemplateVariables();
            if (m_PartData.UId != null) result &= m_ExchangePart.AddUId(m_PartData.UId.Value);
            if (m_PartData.ViewInfo != null)
            {
                var viewInfo = m_PartData.ViewInfo;
                result &= m_ExchangePart.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }

            return result;
        }
        #endregion
    }
}
