/*
 * Collects the V11 data of one part and replays it onto a V11 part serializer. Callers fill the
 * properties, and CheckConsistency throws a NetException when a required value is missing. CopyTo
 * writes every set value to the serializer but does not run the check itself. Connection entries
 * of the call-part parameter type need a serializer that also implements IExchangeCallPartV11.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
    class PartDataV11
    {
        #region Attributes
        /// <summary>
        /// The lists start empty, but their setters accept null, which CopyTo treats like an empty
        /// list.
        /// </summary>
        private IList<TemplateCardOrTypeV11> m_TemplateCardOrType = new List<TemplateCardOrTypeV11>();
        private IList<TemplateOperationV11> m_TemplateOperation = new List<TemplateOperationV11>();

        /// <summary>
        /// These lists are typed for ConnectionToPartDataV11 but may hold the
        /// ConnectionToCallPartParameterDataV11 subtype, which CopyTo routes to the call-part
        /// serializer methods.
        /// </summary>
        private IList<ConnectionToPartDataV11> m_NegatedConnections = new List<ConnectionToPartDataV11>();
        private IList<ConnectionToPartDataV11> m_InvisibleConnections = new List<ConnectionToPartDataV11>();
                
        private string m_DisplayName;
        private int? m_UId;
        private string m_Gate;
        private int? m_CommentId;
        private string m_CommentString;
        private EquationContainerV11 m_Equation;
        private ViewInfoDataV11 m_ViewInfo;
        /// <summary>
        /// Layer and DisableENO are nullable so that an unset value can be told apart from a
        /// default one; CheckConsistency requires both.
        /// </summary>
        private ElementLayer? m_Layer;
        private bool? m_DisableENO;
        #endregion

        #region Properties
        public int? UId
        {
            get { return m_UId; }
            set { m_UId = value; }
        }
        
        public string Gate
        {
            get { return m_Gate; }
            set { m_Gate = value; }
        }

        public int? CommentId
        {
            get { return m_CommentId; }
            set { m_CommentId = value; }
        }

        public string CommentString
        {
            get { return m_CommentString; }
            set { m_CommentString = value; }
        }

        public IList<TemplateCardOrTypeV11> TemplateCardOrType
        {
            get { return m_TemplateCardOrType; }
            set { m_TemplateCardOrType = value; }
        }

        public IList<TemplateOperationV11> TemplateOperation
        {
            get { return m_TemplateOperation; }
            set { m_TemplateOperation = value; }
        }

        public EquationContainerV11 Equation
        {
            get { return m_Equation; }
            set { m_Equation = value; }
        }

        public ViewInfoDataV11 ViewInfo
        {
            get { return m_ViewInfo; }
            set { m_ViewInfo = value; }
        }

        public IList<ConnectionToPartDataV11> NegatedConnections
        {
            get { return m_NegatedConnections; }
            set { m_NegatedConnections = value; }
        }

        public IList<ConnectionToPartDataV11> InvisibleConnections
        {
            get { return m_InvisibleConnections; }
            set { m_InvisibleConnections = value; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        public ElementLayer? Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public bool? DisableENO
        {
            get { return m_DisableENO; }
            set { m_DisableENO = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks run in a fixed order, and only the first missing value is reported: CommentId,
        /// then Gate when checkGate is true, then UId, Layer and DisableENO. A gate that is only
        /// whitespace counts as missing. For example, Gate = "  " with checkGate true throws
        /// "missing gate", while with checkGate false the same data passes if the other values are
        /// set.
        /// </summary>
        public void CheckConsistency(bool checkGate = true)
        {
            if (!m_CommentId.HasValue)
            {
                throw new NetException("missing CommentId");
            }
            if (checkGate)
            {
                if (String.IsNullOrWhiteSpace(m_Gate))
                {
                    throw new NetException("missing gate");
                }
            }
            if (!m_UId.HasValue)
            {
                throw new NetException("missing UId");
            }
            if (!m_Layer.HasValue)
            {
                throw new NetException("missing Layer");
            }
            if (!m_DisableENO.HasValue)
            {
                throw new NetException("missing disableENO");
            }
        }

        /// <summary>
        /// Values are written in a fixed order: UId, gate, comment id and text, layer, ENO flag,
        /// templates, template operations, equation, view info, then negated and invisible
        /// connections. successfull is never changed, so the method returns true unless a call
        /// throws.
        /// </summary>
        public bool CopyTo(IExchangePartV11 partSerializer)
        {
            bool successfull = true;

            if (m_UId.HasValue)
            {
                partSerializer.AddUId(m_UId.Value);
            }
            // The gate is passed even when it is null or blank, unlike the optional values around
            // it.
            partSerializer.AddGate(m_Gate);
            if (m_CommentId.HasValue)
            {
                partSerializer.AddCommentId(m_CommentId.Value);
            }
            // Only null is skipped, so an empty comment string is still written.
            if (m_CommentString != null)
            {
                partSerializer.AddCommentString(m_CommentString);
            }
            if (m_Layer.HasValue)
            {
                partSerializer.AddLayer(m_Layer.Value);
            }
            if (m_DisableENO.HasValue)
            {
                partSerializer.AddDisableENO(m_DisableENO.Value);
            }
            
            if (m_TemplateCardOrType != null)
            {
                foreach (TemplateCardOrTypeV11 cardOrType in m_TemplateCardOrType)
                {
                    // The integer value wins when both are set. For example, IntValue 3 with
                    // StringValue "x" calls AddTemplate(name, 3). With IntValue unset, the string
                    // overload receives StringValue even if it is null.
                    if (cardOrType.IntValue.HasValue)
                    {
                        partSerializer.AddTemplate(cardOrType.Name, cardOrType.IntValue.Value);
                    }
                    else
                    {
                        partSerializer.AddTemplate(cardOrType.Name, cardOrType.StringValue);
                    }
                }
            }

            if (m_TemplateOperation != null)
            {
                foreach (TemplateOperationV11 templOp in m_TemplateOperation)
                {
                    partSerializer.AddTemplateOperation(templOp.Name, templOp.PinName);
                }
            }

            if (m_Equation != null)
            {
                partSerializer.AddEquation(m_Equation.Valid, m_Equation.Equation);
            }
            
            if (m_ViewInfo != null)
            {
                partSerializer.AddViewInfo(m_ViewInfo.Start, m_ViewInfo.Heigth, m_ViewInfo.Width, m_ViewInfo.XPos, m_ViewInfo.YPos);
            }
            
            if (m_NegatedConnections != null)
            {
                foreach (ConnectionToPartDataV11 conn in m_NegatedConnections)
                {
                    // The cast to IExchangeCallPartV11 throws InvalidCastException if the
                    // serializer is not a call-part serializer.
                    if (conn is ConnectionToCallPartParameterDataV11)
                    {
                        ((IExchangeCallPartV11)partSerializer).AddNegationForParameterConnection(conn.ConnectionName);
                    }
                    else
                    {
                        partSerializer.AddNegationForConnection(conn.ConnectionName);
                    }
                }
            }
            
            if (m_InvisibleConnections != null)
            {
                foreach (ConnectionToPartDataV11 conn in m_InvisibleConnections)
                {
                    // As with negations, parameter entries need a call-part serializer, and all
                    // other entries go to the plain part method.
                    if (conn is ConnectionToCallPartParameterDataV11)
                    {
                        ((IExchangeCallPartV11)partSerializer).AddInvisibleForParameterConnection(conn.ConnectionName);
                    }
                    else
                    {
                        partSerializer.AddInvisibleForConnection(conn.ConnectionName);
                    }
                }
            }
            return successfull;
        }
        #endregion
    }
}
