/*
 * Holds the common data of a diagram part and writes it to a current-format or an EOM serializer.
 * The data covers UId, gate, ENO flag, comment, template types, cardinalities and operations,
 * equation, view info, negated and invisible connections, and layer. A caller fills the properties
 * and lists, calls CheckConsistency, then one CopyTo. Each CopyTo walks the fields in a fixed
 * order, skips null ones and ANDs every Add result into its return value without stopping at a
 * false one. The EOM overload writes a subset of the fields and turns each template type into a
 * string.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current
{
    internal class PartDataCurrent
    {
        int? m_UId;
        string m_Gate;
        bool? m_DisableENO;
        int? m_CommentId;
        string m_CommentString;

        /// <summary>
        /// The lists start empty so that CopyTo loops over nothing by default. The setters accept
        /// null, and CopyTo copes with that by skipping the loop.
        /// </summary>
        IList<TemplateTypeCurrent> m_TemplateTypes = new List<TemplateTypeCurrent>();
        IList<TemplateCardinalityCurrent> m_TemplateCardinalities = new List<TemplateCardinalityCurrent>();
        IList<TemplateOperationCurrent> m_TemplateOperations = new List<TemplateOperationCurrent>();
        EquationContainerCurrent m_Equation;

        ViewInfoDataCurrent m_ViewInfo;
        /// <summary>
        /// Both connection lists are used only for their connection names. An entry of the
        /// call-part-parameter subtype is sent to a parameter-specific Add method instead of the
        /// generic one.
        /// </summary>
        IList<ConnectionToPartDataCurrent> m_NegatedConnections = new List<ConnectionToPartDataCurrent>();
        IList<ConnectionToPartDataCurrent> m_InvisibleConnections = new List<ConnectionToPartDataCurrent>();
        /// <summary>
        /// The layer is nullable so that CheckConsistency can detect a layer that was never set.
        /// </summary>
        ElementLayer? m_Layer;

        public int? UId
        {
            get
            {
                return m_UId;
            }
            set
            {
                m_UId = value;
            }
        }

        public string Gate
        {
            get
            {
                return m_Gate;
            }
            set
            {
                m_Gate = value;
            }
        }

        public bool? DisableENO
        {
            get
            {
                return m_DisableENO;
            }
            set
            {
                m_DisableENO = value;
            }
        }

        public int? CommentId
        {
            get
            {
                return m_CommentId;
            }
            set
            {
                m_CommentId = value;
            }
        }

        public string CommentString
        {
            get
            {
                return m_CommentString;
            }
            set
            {
                m_CommentString = value;
            }
        }


        public IList<TemplateTypeCurrent> TemplateTypes
        {
            get
            {
                return m_TemplateTypes;
            }
            set
            {
                m_TemplateTypes = value;
            }
        }

        public IList<TemplateCardinalityCurrent> TemplateCardinalities
        {
            get
            {
                return m_TemplateCardinalities;
            }
            set
            {
                m_TemplateCardinalities = value;
            }
        }

        public IList<TemplateOperationCurrent> TemplateOperations
        {
            get
            {
                return m_TemplateOperations;
            }
            set
            {
                m_TemplateOperations = value;
            }
        }

        public EquationContainerCurrent Equation
        {
            get
            {
                return m_Equation;
            }
            set
            {
                m_Equation = value;
            }
        }

        public ViewInfoDataCurrent ViewInfo
        {
            get
            {
                return m_ViewInfo;
            }
            set
            {
                m_ViewInfo = value;
            }
        }

        public IList<ConnectionToPartDataCurrent> NegatedConnections
        {
            get
            {
                return m_NegatedConnections;
            }
            set
            {
                m_NegatedConnections = value;
            }
        }

        public IList<ConnectionToPartDataCurrent> InvisibleConnections
        {
            get
            {
                return m_InvisibleConnections;
            }
            set
            {
                m_InvisibleConnections = value;
            }
        }

        public ElementLayer? Layer
        {
            get
            {
                return m_Layer;
            }
            set
            {
                m_Layer = value;
            }
        }

        /// <summary>
        /// Throws NetException for the first missing value in the order ENO flag, comment id, gate,
        /// UId, layer. Passing false for checkGate lets a null, empty or whitespace-only gate pass;
        /// for example, a gate of "  " fails only when checkGate is true. The comment string,
        /// templates, equation, view info and connections are optional.
        /// </summary>
        public void CheckConsistency(bool checkGate = true)
        {
            if (m_DisableENO == null)
            {
                throw new NetException("missing disableENO");
            }
            if (m_CommentId == null)
            {
                throw new NetException("missing CommentId");
            }
            if (checkGate && string.IsNullOrWhiteSpace(m_Gate))
            {
                throw new NetException("missing gate");
            }
            if (m_UId == null)
            {
                throw new NetException("missing UId");
            }
            if (m_Layer == null)
            {
                throw new NetException("missing layer");
            }
        }

        /// <summary>
        /// The order of the calls fixes the order in which the serializer receives the values. The
        /// &amp;= evaluates both sides, so one false Add does not stop the later ones.
        /// </summary>
        public bool CopyTo(IExchangePartCurrent partSerializer)
        {
            bool bOk = true;
            if (m_UId != null)
            {
                bOk &= partSerializer.AddUId((int)m_UId);
            }
            // The gate is passed unconditionally, including a null or blank gate that
            // CheckConsistency(false) let through.
            bOk &= partSerializer.AddGate(m_Gate);
            if (m_DisableENO != null)
            {
                bOk &= partSerializer.AddDisableENO((bool)m_DisableENO);
            }
            if (m_CommentId != null)
            {
                bOk &= partSerializer.AddCommentId((int)m_CommentId);
            }
            if (m_CommentString != null)
            {
                bOk &= partSerializer.AddCommentString(m_CommentString);
            }
            if (m_TemplateTypes != null)
            {
                // Makes one Add call per entry, in list order. An empty list adds nothing.
                foreach (var templateType in m_TemplateTypes)
                {
                    bOk &= partSerializer.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
                }
            }
            if (m_TemplateCardinalities != null)
            {
                foreach (var templateCardinality in m_TemplateCardinalities)
                {
                    bOk &= partSerializer.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
                }
            }
            if (m_TemplateOperations != null)
            {
                foreach (var templateOperation in m_TemplateOperations)
                {
                    bOk &= partSerializer.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }
            if (m_Equation != null)
            {
                // Both the validity flag and the equation text go to the serializer.
                bOk &= partSerializer.AddEquation(m_Equation.Valid, m_Equation.Equation);
            }
            if (m_ViewInfo != null)
            {
                // The five view values go in a single call. A part without view info gets no call.
                bOk &= partSerializer.AddViewInfo(
                    m_ViewInfo.Start, 
                    m_ViewInfo.Heigth, 
                    m_ViewInfo.Width,
                    m_ViewInfo.XPos, 
                    m_ViewInfo.YPos);
            }
            if (m_NegatedConnections != null)
            {
                foreach (var connection in m_NegatedConnections)
                {
                    // A connection of the call-part-parameter subtype requires partSerializer to
                    // also implement IExchangeCallPartCurrent, otherwise the cast throws
                    // InvalidCastException. All other connections use the generic method on the
                    // part serializer.
                    if (connection is ConnectionToCallPartParameterDataCurrent)
                    {
                        bOk &= ((IExchangeCallPartCurrent)partSerializer).AddNegationForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        bOk &= partSerializer.AddNegationForConnection(connection.ConnectionName);
                    }
                }
            }
            if (m_InvisibleConnections != null)
            {
                foreach (var connection in m_InvisibleConnections)
                {
                    // Uses the same subtype split as for the negated connections, here for the
                    // invisible-connection methods.
                    if (connection is ConnectionToCallPartParameterDataCurrent)
                    {
                        bOk &= ((IExchangeCallPartCurrent)partSerializer).AddInvisibleForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        bOk &= partSerializer.AddInvisibleForConnection(connection.ConnectionName);
                    }
                }
            }
            if (m_Layer != null)
            {
                bOk &= partSerializer.AddLayer((ElementLayer)m_Layer);
            }
            return bOk;
        }

        /// <summary>
        /// Writes the UId, ENO flag, comment id, templates, equation and connections. The gate,
        /// comment string, view info and layer are not written by this overload.
        /// </summary>
        public bool CopyTo(IExchangePartEOM partSerializer)
        {
            bool bOk = true;

            if (m_UId != null)
            {
                bOk &= partSerializer.AddUId((int)m_UId);
            }
            if (m_DisableENO != null)
            {
                bOk &= partSerializer.AddDisableENO((bool)m_DisableENO);
            }
            if (m_CommentId != null)
            {
                bOk &= partSerializer.AddCommentId((int)m_CommentId);
            }
            if (m_TemplateTypes != null)
            {
                foreach (var templateType in m_TemplateTypes)
                {
                    string type;
                    // The type's own name is preferred, and the text of its TypeClass is the
                    // fallback. For example, a type whose Name is "" or only spaces is written as
                    // TypeClass.ToString().
                    if (!string.IsNullOrWhiteSpace(templateType.Type.Name))
                    {
                        type = templateType.Type.Name;
                    } else
                    {
                        type = templateType.Type.TypeClass.ToString();
                    }
                    
                    bOk &= partSerializer.AddTemplateType(templateType.Name, type, templateType.Auto);
                }
            }
            if (m_TemplateCardinalities != null)
            {
                foreach (var templateCardinality in m_TemplateCardinalities)
                {
                    bOk &= partSerializer.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
                }
            }
            if (m_TemplateOperations != null)
            {
                foreach (var templateOperation in m_TemplateOperations)
                {
                    bOk &= partSerializer.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }
            if (m_Equation != null)
            {
                // Only the equation text goes here; the validity flag is not passed.
                bOk &= partSerializer.AddEquation(m_Equation.Equation);
            }
            if (m_NegatedConnections != null)
            {
                foreach (var connection in m_NegatedConnections)
                {
                    if (connection is ConnectionToCallPartParameterDataCurrent)
                    {
                        bOk &= ((IExchangeCallPartCurrent)partSerializer).AddNegationForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        bOk &= partSerializer.AddNegationForConnection(connection.ConnectionName);
                    }
                }
            }
            if (m_InvisibleConnections != null)
            {
                foreach (var connection in m_InvisibleConnections)
                {
                    if (connection is ConnectionToCallPartParameterDataCurrent)
                    {
                        bOk &= ((IExchangeCallPartCurrent)partSerializer).AddInvisibleForParameterConnection(connection.ConnectionName);
                    }
                    else
                    {
                        bOk &= partSerializer.AddInvisibleForConnection(connection.ConnectionName);
                    }
                }
            }

            return bOk;
        }
    }
}
