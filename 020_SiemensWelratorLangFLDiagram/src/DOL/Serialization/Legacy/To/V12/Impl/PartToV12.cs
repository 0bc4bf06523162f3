/*
 * Adapts a plain part written through the V14 exchange interface onto a V12 part, and is the base
 * for call and instruction parts. The Add* setters record values in a PartDataV14 buffer and
 * always return true. UpdateAndFlushData later checks that buffer and writes each set value to the
 * V12 part in a fixed order. The protected helpers let derived classes share the buffer, the
 * connection and template-variable writes and the cardinality lookup. Results are combined with a
 * non-short-circuit &=, so a failed write does not stop later writes.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    /// <summary>
    /// CallPartToV12 and InstructionPartToV12 re-list IUpdateAndFlushData, so their own flushes
    /// replace the one here, and neither calls it.
    /// </summary>
    class PartToV12 : BaseToV12, IExchangePartV14, IUpdateAndFlushData
    {
        private IExchangePartV12 m_ExchangePart;
        private PartDataV14      m_PartData = new PartDataV14();

        public PartToV12(IExchangePartV12 exchangePart, IDependencyV12 dependency) : base(dependency)
        {
            if (exchangePart == null)
            {
                throw new ArgumentNullException(nameof(exchangePart));
            }

            m_ExchangePart = exchangePart;
        }

        /// <summary>
        /// Exposes the buffer so that derived flushes and derived Add* methods read and fill the
        /// same container.
        /// </summary>
        protected PartDataV14 PartData => m_PartData;

        /// <summary>
        /// Looks up the part's gate in the gate library and takes the first family template
        /// parameter of type Cardinality as the name. That name is looked up among the stored
        /// template cardinalities and is also the name returned. For example, if the family has a
        /// cardinality parameter "N" and the part stored ("N", 3), the result is cardValue 3,
        /// cardName "N" and true. If the gate is unknown, the error is logged, the outputs stay
        /// "Card" and -1, and the result is false.
        /// </summary>
        protected virtual bool GetV11CardNameAndValue(out string cardName, out int cardValue)
        {
            bool result = true;
            cardName = "Card";
            cardValue = -1;

            string gate = PartData.Gate;
            // Blank or whitespace gate names are looked up as the empty string. Others are
            // lowercased with invariant rules, so "AND" and "and" reach the same key.
            IFLDGate gateInfo = Dependency.GateLib.Get(string.IsNullOrWhiteSpace(gate) ? string.Empty : gate.ToLowerInvariant());
            if (gateInfo == null)
            {
                result = false;
                Dependency.ErrorFeedback.LogPartError(
                    ErrorKind.GateNameNotFound,
                    ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: PartData.UId, xMLAttribute: "GateName"));
            }
            else
            {
                IFamilyTemplateInfo[] templateParams = gateInfo.Family.TemplateParameterInfo;
                if (templateParams != null)
                {
                    foreach (IFamilyTemplateInfo templateParam in templateParams)
                    {
                        // Without a Cardinality-type parameter, the lookup uses the default name
                        // "Card".
                        if (templateParam.Type == TemplateType.Cardinality)
                        {
                            cardName = templateParam.Name;
                            break;
                        }
                    }
                }

                result &= GetTemplateCardinalityValue(cardName, out cardValue);
                if ((templateParams == null) || (templateParams.Length == 0))
                {
                    cardName = "Card";
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first stored cardinality whose name equals cardName under an
        /// invariant-culture comparison, which is case-sensitive; with duplicates, the earliest
        /// added wins. When nothing matches, including on an empty list, cardValue is 0 and the
        /// result false.
        /// </summary>
        protected bool GetTemplateCardinalityValue(string cardName, out int cardValue)
        {
            bool result = false;
            cardValue = 0;

            foreach (var templateCardinality in PartData.TemplateCardinalities)
            {
                if (string.Compare(cardName, templateCardinality.Name, StringComparison.InvariantCulture) == 0)
                {
                    cardValue = templateCardinality.Cardinality;
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes invisible connections before negated ones, each in insertion order. Entries of
        /// type ConnectionToCallPartParameterDataV14 go to the V12 call part's parameter-connection
        /// methods, and all others go to the plain pin methods.
        /// </summary>
        protected bool UpdateAndFlushConnections()
        {
            bool result = true;

            if (PartData.InvisibleConnections != null)
            {
                foreach (var data in PartData.InvisibleConnections)
                {
                    // The cast requires the V12 part to be an IExchangeCallPartV12 and throws
                    // InvalidCastException otherwise. CallPartToV12 creates these entries and
                    // passes its V12 call part to this base, so the cast holds for its parts.
                    if (data is ConnectionToCallPartParameterDataV14)
                    {
                        result &=
                            ((IExchangeCallPartV12)m_ExchangePart).AddInvisibleForParameterConnection(
                                data.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddInvisibleForConnection(data.ConnectionName);
                    }
                }
            }

            if (PartData.NegatedConnections != null)
            {
                foreach (var data in PartData.NegatedConnections)
                {
                    if (data is ConnectionToCallPartParameterDataV14)
                    {
                        result &=
                            ((IExchangeCallPartV12)m_ExchangePart).AddNegationForParameterConnection(
                                data.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddNegationForConnection(data.ConnectionName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes template cardinalities, then types, then operations, each in insertion order.
        /// Duplicates are written as many times as they were added.
        /// </summary>
        protected bool UpdateAndFlushTemplateVariables()
        {
            bool result = true;

            if (PartData.TemplateCardinalities != null && PartData.TemplateCardinalities.Count > 0)
            {
                foreach (TemplateCardinalityV14 templateCardinality in PartData.TemplateCardinalities)
                {
                    result &= m_ExchangePart.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
                }
            }

            if (PartData.TemplateTypes != null)
            {
                foreach (TemplateTypeV14 templateType in PartData.TemplateTypes)
                {
                    result &= m_ExchangePart.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
                }
            }

            if (PartData.TemplateOperations != null)
            {
                foreach (TemplateOperationV14 templateOperation in PartData.TemplateOperations)
                {
                    result &= m_ExchangePart.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
                }
            }

            return result;
        }

        /// <summary>
        /// Single-value setters like this one overwrite, so the last call wins. List setters such
        /// as AddTemplateCardinality or AddNegationForConnection append instead.
        /// </summary>
        public bool AddUId(int uId)
        {
            bool result = true;

            m_PartData.UId = uId;

            return result;
        }

        public bool AddGate(string gate)
        {
            bool result = true;

            m_PartData.Gate = gate;

            return result;
        }

        public bool AddDisableENO(bool disableENO)
        {
            bool result = true;

            m_PartData.DisableENO = disableENO;

            return result;
        }

        public bool AddCommentId(int commentId)
        {
            bool result = true;

            m_PartData.CommentId = commentId;

            return result;
        }

        public bool AddCommentString(string comment)
        {
            bool result = true;

            m_PartData.CommentString = comment;

            return result;
        }

        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool result = true;

            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV14()
            {
                Name = variableName,
                Cardinality = cardinality
            });

            return result;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool result = true;

            m_PartData.TemplateOperations.Add(new TemplateOperationV14()
            {
                Name = variableName,
                Operation = operation
            });

            return result;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool result = true;

            m_PartData.TemplateTypes.Add(new TemplateTypeV14()
            {
                Name = variableName,
                Type = ost,
                Auto = isAuto
            });

            return result;
        }

        public bool AddEquation(bool valid, string equation)
        {
            bool result = true;

            m_PartData.Equation = new EquationContainerV14
            {
                Equation = equation,
                Valid = valid
            };

            return result;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool result = true;

            m_PartData.ViewInfo = new ViewInfoDataV14()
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
        /// Stored as ConnectionToPartDataV14, so the flush sends it to the V12 plain pin method and
        /// not the parameter-connection one.
        /// </summary>
        public bool AddNegationForConnection(string pinName)
        {
            bool result = true;

            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV14()
            {
                ConnectionName = pinName,
            });

            return result;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            bool result = true;

            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV14()
            {
                ConnectionName = pinName,
            });

            return result;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // The buffer is checked before any write; the derived flushes pass false here instead
            // of true.
            PartData.CheckConsistency(true);

            // The order is fixed: comment id, comment string, layer, DisableENO, equation, gate,
            // connections, template variables, UId, then view info. Null values and empty strings
            // are skipped, so an unset field is not written.
            if (PartData.CommentId != null)
            {
                result &= m_ExchangePart.AddCommentId((int)PartData.CommentId);
            }

            if (!string.IsNullOrEmpty(PartData.CommentString))
            {
                result &= m_ExchangePart.AddCommentString(PartData.CommentString);
            }

            if (PartData.Layer != null)
            {
                result &= m_ExchangePart.AddLayer((Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer)PartData.Layer);
            }

            if (PartData.DisableENO != null)
            {
                result &= m_ExchangePart.AddDisableENO((bool)PartData.DisableENO);
            }

            if (PartData.Equation != null)
            {
                result &= m_ExchangePart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }

            if (!string.IsNullOrEmpty(PartData.Gate))
            {
                result &= m_ExchangePart.AddGate(PartData.Gate);
            }

            result &= UpdateAndFlushConnections();

            result &= UpdateAndFlushTemplateVariables();

            if (PartData.UId != null)
            {
                result &= m_ExchangePart.AddUId((int)PartData.UId);
            }

            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV14 viewInfoDataPart14 = PartData.ViewInfo;
                result &= m_ExchangePart.AddViewInfo(viewInfoDataPart14.Start, viewInfoDataPart14.Heigth,
                                                     viewInfoDataPart14.Width, viewInfoDataPart14.XPos,
                                                     viewInfoDataPart14.YPos);
            }

            return result;
        }

        public bool AddLayer(Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer layer)
        {
            m_PartData.Layer = layer;
            return true;
        }
    }
}
