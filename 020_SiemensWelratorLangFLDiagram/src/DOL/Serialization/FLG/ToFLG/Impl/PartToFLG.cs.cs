/*
 * Buffers the data common to every part of a net and writes it into the FLG part object in
 * UpdateAndFlushData. The Add methods only record values in a PartDataCurrent: single values
 * replace earlier ones, while template entries and connection flags are appended to lists.
 * Subclasses for call and instruction parts reach the same buffer and FLG object through the
 * protected properties, add their own data first in their overrides, and then call this flush.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Connection = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using TemplateVariable = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
    internal class PartToFLG : IExchangePartCurrent
    {
        NetToFLG m_NetToFLG;
        IExchangePartForFLG m_ExchangePart;
        /// <summary>
        /// Shared with subclasses through PartData; CallPartToFLG adds call-parameter connections
        /// to its negation and invisibility lists.
        /// </summary>
        PartDataCurrent m_PartData = new PartDataCurrent();

        /// <summary>
        /// Both arguments are required and a null throws ArgumentNullException.
        /// </summary>
        public PartToFLG(NetToFLG netToFLG, IExchangePartForFLG exchangePart)
        {
            if (null == netToFLG)
            {
                throw new ArgumentNullException("netToFLG");
            }

            if (null == exchangePart)
            {
                throw new ArgumentNullException("exchangePart");
            }

            m_NetToFLG = netToFLG;
            m_ExchangePart = exchangePart;
        }

        protected PartDataCurrent PartData
        {
            get
            {
                return m_PartData;
            }
        }

        protected IExchangePartForFLG ExchangePart
        {
            get
            {
                return m_ExchangePart;
            }
        }

        protected NetToFLG NetToFLG
        {
            get
            {
                return m_NetToFLG;
            }
        }

        #region IExchangePartCurrent Members

        public bool AddUId(int uId)
        {
            m_PartData.UId = uId;
            return true;
        }

        public bool AddGate(string gate)
        {
            m_PartData.Gate = gate;
            return true;
        }

        public bool AddDisableENO(bool disableENO)
        {
            m_PartData.DisableENO = disableENO;
            return true;
        }

        public bool AddCommentId(int commentId)
        {
            m_PartData.CommentId = commentId;
            return true;
        }

        /// <summary>
        /// Appended, not replaced: repeated calls with the same variable name produce several
        /// entries, and all of them are written during the flush.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            m_PartData.TemplateCardinalities.Add(
                new TemplateVariable.TemplateCardinalityCurrent()
                {
                    Cardinality = cardinality,
                    Name = variableName
                });
            return true;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            m_PartData.TemplateOperations.Add(
                new TemplateVariable.TemplateOperationCurrent()
                {
                    Operation = operation,
                    Name = variableName
                });
            return true;
        }

        public bool AddTemplateType(string variableName, Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType ost, bool isAuto)
        {
            m_PartData.TemplateTypes.Add(
                new TemplateVariable.TemplateTypeCurrent()
                {
                    Type = ost,
                    Name = variableName,
                    Auto = isAuto
                });
            return true;
        }

        /// <summary>
        /// Equation and view info are single values, so a later call replaces the earlier one and
        /// only the last is written.
        /// </summary>
        public bool AddEquation(bool valid, string equation)
        {
            m_PartData.Equation = new TemplateVariable.EquationContainerCurrent()
            {
                Equation = equation,
                Valid = valid
            };
            return true;
        }

        /// <summary>
        /// The parameter is spelled heigth, and the container field uses the same spelling.
        /// </summary>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            m_PartData.ViewInfo = new ViewInfoDataCurrent()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return true;
        }

        public bool AddNegationForConnection(string pinName)
        {
            m_PartData.NegatedConnections.Add(
                new Connection.ConnectionToPartDataCurrent()
                {
                    ConnectionName = pinName
                }
                );
            return true;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            m_PartData.InvisibleConnections.Add(
                new Connection.ConnectionToPartDataCurrent()
                {
                    ConnectionName = pinName
                }
                );
            return true;
        }

        public bool AddLayer(ElementLayer layer)
        {
            m_PartData.Layer = layer;
            return true;
        }

        public bool AddCommentString(string comment)
        {
            m_PartData.CommentString = comment;
            return true;
        }

        #endregion IExchangePartCurrent Members

        #region IUpdateAndFlushData Members

        /// <summary>
        /// Writes the buffered data in a fixed order: UId, gate, DisableENO, comment id, template
        /// types, template cardinalities, template operations, equation, view info, negations,
        /// invisibilities. Every step runs and their results are combined with &amp;=.
        /// </summary>
        public virtual bool UpdateAndFlushData()
        {
            bool retVal = true;
            if (null != m_PartData.UId)
            {
                retVal &= m_ExchangePart.AddUId(m_PartData.UId.Value);
            }
            // Unlike the nullable fields, the gate is always passed on, even when AddGate was
            // never called.
            retVal &= m_ExchangePart.AddGate(m_PartData.Gate);
            if (null != m_PartData.DisableENO)
            {
                retVal &= m_ExchangePart.AddDisableENO(m_PartData.DisableENO.Value);
            }
            if (null != m_PartData.CommentId)
            {
                retVal &= m_ExchangePart.AddCommentId(m_PartData.CommentId.Value);
            }
            // Template types go before cardinalities and operations, whatever order the Add calls
            // came in.
            if (null != m_PartData.TemplateTypes)
            {
                foreach (TemplateVariable.TemplateTypeCurrent templateType in m_PartData.TemplateTypes)
                {
                    retVal &= m_ExchangePart.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
                }
            }
            if (null != m_PartData.TemplateCardinalities)
            {
                foreach (TemplateVariable.TemplateCardinalityCurrent templateCardinalitity in m_PartData.TemplateCardinalities)
                {
                    retVal &= m_ExchangePart.AddTemplateCardinality(templateCardinalitity.Name, templateCardinalitity.Cardinality);
                }
            }
            if (null != m_PartData.TemplateOperations)
            {
                foreach (TemplateVariable.TemplateOperationCurrent templateOperation in m_PartData.TemplateOperations)
                {
                    retVal &= m_ExchangePart.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }
            if (null != m_PartData.Equation)
            {
                retVal &= m_ExchangePart.AddEquation(m_PartData.Equation.Valid, m_PartData.Equation.Equation);
            }
            if (null != m_PartData.ViewInfo)
            {
                retVal &= m_ExchangePart.AddViewInfo(m_PartData.ViewInfo.Start, m_PartData.ViewInfo.Heigth, m_PartData.ViewInfo.Width, m_PartData.ViewInfo.XPos, m_PartData.ViewInfo.YPos);
            }
            if (null != m_PartData.NegatedConnections)
            {
                foreach (Connection.ConnectionToPartDataCurrent negatedConnection in m_PartData.NegatedConnections)
                {
                    // Entries of the call-parameter type are only added by CallPartToFLG, whose
                    // FLG object implements IExchangeCallPartForFLG, so the cast below holds for
                    // them.
                    if (negatedConnection is Connection.ConnectionToCallPartParameterDataCurrent)
                    {
                        // add it because this is the only way to legacy negation for call part parameters!
                        retVal &= ((IExchangeCallPartForFLG)m_ExchangePart).AddNegationForParameterConnection(negatedConnection.ConnectionName);
                    }
                    else
                    {
                        retVal &= m_ExchangePart.AddNegationForConnection(negatedConnection.ConnectionName);
                    }
                }
            }
            if (null != m_PartData.InvisibleConnections)
            {
                foreach (Connection.ConnectionToPartDataCurrent invisibleConnection in m_PartData.InvisibleConnections)
                {
                    // Same type test as for negations: call-parameter entries go through the
                    // call-part interface, and all others go through the plain part interface.
                    if (invisibleConnection is Connection.ConnectionToCallPartParameterDataCurrent)
                    {
                        // add it because this is the only way to legacy mark invisible for call part parameters!
                        retVal &= ((IExchangeCallPartForFLG)m_ExchangePart).AddInvisibleForParameterConnection(invisibleConnection.ConnectionName);
                    }
                    else
                    {
                        retVal &= m_ExchangePart.AddInvisibleForConnection(invisibleConnection.ConnectionName);
                    }
                }
            }
            return retVal;
        }

        #endregion IUpdateAndFlushData Members
    } // class
}
