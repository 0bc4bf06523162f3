/*
 * Holds everything collected for a part of a diagram: identity, gate, ENO flag, comment, template
 * settings, equation, view info, connection markings and layer. Callers fill it through the
 * properties, validate it with CheckConsistency, then write it with CopyTo to a part exchange
 * serializer. CopyTo dispatches negated and invisible connections by their runtime type, so a part
 * holding call-part-parameter connections must be copied to a serializer that also implements
 * IExchangeCallPartV14. The five lists start empty, but the setters accept null, which CopyTo
 * treats like an empty list.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14
{
    /**
    * This class holds the full information that is used for a part.
    */
    internal class PartDataV14
    {
        public PartDataV14()
        {}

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

        public Boolean? DisableENO
        {
            get { return m_DisableENO; }
            set { m_DisableENO = value; }
        }

        public int? CommentId
        {
            get { return m_CommentId; }
            set { m_CommentId = value; }
        }

        public String CommentString
        {
            get { return m_CommentString; }
            set { m_CommentString = value; }
        }

        public IList<TemplateTypeV14> TemplateTypes
        {
            get { return m_TemplateTypes; }
            set { m_TemplateTypes = value; }
        }

        public IList<TemplateCardinalityV14> TemplateCardinalities
        {
            get { return m_TemplateCardinalities; }
            set { m_TemplateCardinalities = value; }
        }

        public IList<TemplateOperationV14> TemplateOperations
        {
            get { return m_TemplateOperations; }
            set { m_TemplateOperations = value; }
        }

        public EquationContainerV14 Equation
        {
            get { return m_Equation; }
            set { m_Equation = value; }
        }

        public ViewInfoDataV14 ViewInfo
        {
            get { return m_ViewInfo; }
            set { m_ViewInfo = value; }
        }

        public IList<ConnectionToPartDataV14> NegatedConnections
        {
            get { return m_NegatedConnections; }
            set { m_NegatedConnections = value; }
        }

        public IList<ConnectionToPartDataV14> InvisibleConnections
        {
            get { return m_InvisibleConnections; }
            set { m_InvisibleConnections = value; }
        }

        public ElementLayer? Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        /**
        * Schould the consistency job.
        */
        public void CheckConsistency(bool checkGate = true)
        {
            // Required values are checked in the order disableENO, CommentId, gate, UId, layer,
            // and the first missing one throws NetException. A gate that is null, empty or only
            // whitespace counts as missing; passing checkGate as false skips the gate check.
            if (!m_DisableENO.HasValue)
            {
                throw new NetException("missing disableENO");
            }
            if (!m_CommentId.HasValue)
            {
                throw new NetException("missing CommentId");
            }
            if (checkGate && string.IsNullOrWhiteSpace(m_Gate))
            {
                throw new NetException("missing gate");
            }
            if (!m_UId.HasValue)
            {
                throw new NetException("missing UId");
            }
            if (!m_Layer.HasValue)
            {
                throw new NetException("missing layer");
            }
        }

        /**
        * Copy all member attributes to serializer, if not null.
        */
        public bool CopyTo(
            IExchangePartV14 partSerializer)
        {
            // Results are combined with &=, so every value is still written after a failed call,
            // and the method returns false if any call failed.
            bool retVal = true;

            if (m_UId.HasValue)
            {
                retVal &= partSerializer.AddUId(m_UId.Value);
            }

            // The gate is written unconditionally, even when null or whitespace, which a
            // CheckConsistency call with checkGate false lets through.
            retVal &= partSerializer.AddGate(m_Gate);
            if (m_DisableENO.HasValue)
            {
                retVal &= partSerializer.AddDisableENO(m_DisableENO.Value);
            }
            if (m_CommentId.HasValue)
            {
                retVal &= partSerializer.AddCommentId(m_CommentId.Value);
            }
            if (m_CommentString != null)
            {
                retVal &= partSerializer.AddCommentString(m_CommentString);
            }
            // The null checks on the lists are needed because the setters can replace the initial
            // empty lists with null.
            if (m_TemplateTypes != null)
            {
                foreach (var templateType in m_TemplateTypes)
                {
                    // One serializer call per entry, in list order; an empty list writes nothing.
                    retVal &= partSerializer.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
                }
            }
            if (m_TemplateCardinalities != null)
            {
                foreach (var templateCardinality in m_TemplateCardinalities)
                {
                    // Each cardinality entry is written as its name with its cardinality value.
                    retVal &= partSerializer.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
                }
            }
            if (m_TemplateOperations != null)
            {
                foreach (var templateOperation in m_TemplateOperations)
                {
                    retVal &= partSerializer.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }
            if (m_Equation != null)
            {
                // The equation's valid flag and text are written together as one entry.
                retVal &= partSerializer.AddEquation(m_Equation.Valid, m_Equation.Equation);
            }
            if (m_ViewInfo != null)
            {
                // All five view values are passed in one call, in the order start, height, width,
                // x, y.
                retVal &= partSerializer.AddViewInfo(m_ViewInfo.Start,
                                                     m_ViewInfo.Heigth,
                                                     m_ViewInfo.Width,
                                                     m_ViewInfo.XPos,
                                                     m_ViewInfo.YPos);
            }
            if (m_NegatedConnections != null)
            {
                foreach (var negatedConnection in m_NegatedConnections)
                {
                    // dispatch for each negated parameter negated
                    if (negatedConnection is ConnectionToCallPartParameterDataV14)
                    {
                        // The cast throws InvalidCastException when partSerializer does not
                        // implement IExchangeCallPartV14. Parameter connections may therefore only
                        // appear on parts written to a call-part serializer; all other connection
                        // types go through the plain part interface.
                        retVal &=
                            ((IExchangeCallPartV14) partSerializer)
                                .AddNegationForParameterConnection(negatedConnection.ConnectionName);
                    }
                    else
                    {
                        retVal &= partSerializer.AddNegationForConnection(negatedConnection.ConnectionName);
                    }
                }
            }
            if (m_InvisibleConnections != null)
            {
                foreach (var invisibleConnection in m_InvisibleConnections)
                {
                    // dispatch for each invisible parameter
                    if (invisibleConnection is ConnectionToCallPartParameterDataV14)
                    {
                        // Same type dispatch and cast requirement as for negated connections
                        // above.
                        retVal &=
                            ((IExchangeCallPartV14) partSerializer)
                                .AddInvisibleForParameterConnection(invisibleConnection.ConnectionName);
                    }
                    else
                    {
                        retVal &= partSerializer.AddInvisibleForConnection(invisibleConnection.ConnectionName);
                    }
                }
            }
            if (m_Layer.HasValue)
            {
                // Written only when set; CheckConsistency rejects a part without a layer.
                retVal &= partSerializer.AddLayer(m_Layer.Value);
            }
            return retVal;
        }

        private int? m_UId;
        private string m_Gate;
        private Boolean? m_DisableENO;
        private int? m_CommentId;
        private String m_CommentString;
        private EquationContainerV14 m_Equation;
        private ViewInfoDataV14 m_ViewInfo;
        private ElementLayer? m_Layer;

        /// <summary>
        /// The lists start empty, so a new instance can be filled by adding to the returned list
        /// without assigning one first.
        /// </summary>
        private IList<TemplateTypeV14> m_TemplateTypes =
            new List<TemplateTypeV14>();

        private IList<TemplateCardinalityV14> m_TemplateCardinalities =
            new List<TemplateCardinalityV14>();

        private IList<TemplateOperationV14> m_TemplateOperations =
            new List<TemplateOperationV14>();

        private IList<ConnectionToPartDataV14> m_NegatedConnections =
            new List<ConnectionToPartDataV14>();

        private IList<ConnectionToPartDataV14> m_InvisibleConnections =
            new List<ConnectionToPartDataV14>();
    }
}
