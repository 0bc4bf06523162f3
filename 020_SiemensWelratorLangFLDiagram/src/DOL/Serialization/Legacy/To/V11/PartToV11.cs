using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
    /// <summary>
    /// Provider for COL provider V12. Converts specific V12 exchange methods into generic V1
    /// COL exchange methods.
    /// </summary>
    internal class PartToV11 : BaseToV11, IExchangePartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The V11 part container.
        /// </summary>
        private IExchangePartV11 m_ExchangePart;

        /// <summary>
        /// All part data of the current part.
        /// </summary>
        private PartDataV12 m_PartData = new PartDataV12();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangePart">Exchange Part of COL V11</param>
        /// <param name="dependency">Implementation of <see cref="IDependency"/> interface.</param>
        public PartToV11(IExchangePartV11 exchangePart, IDependency dependency)
            : base(dependency)
        {
            // A V11 part is required because all buffered data is written into it on flush.
            if (exchangePart == null)
            {
                throw new ArgumentNullException("exchangePart");
            }

            m_ExchangePart = exchangePart;
        }

        /// <summary>
        /// Gets the part data.
        /// </summary>
        protected PartDataV12 PartData
        {
            get
            {
                return m_PartData;
            }
        }

        /// <summary>
        /// Gets the card name and the card value from the PartData.
        /// </summary>
        /// <param name="cardName">Card name for internal variable.</param>
        /// <param name="cardValue">Cardinality from model.</param>
        /// <returns>The card name and value.</returns>
        protected virtual bool GetV11CardNameAndValue(out string cardName, out int cardValue)
        {
            // Defaults are the name "Card" and the value -1; the value stays -1 only when the gate
            // cannot be found.
            bool result = true;
            cardName = "Card";
            cardValue = -1;
            string gateName = PartData.Gate;
            // The gate library is searched with the lower-case gate name, and a blank or null name
            // is searched as an empty string. For example, "AND" is looked up as "and".
            IFLDGate gate =
                this.Dependency.GateLib.Get(string.IsNullOrWhiteSpace(gateName) ? string.Empty : gateName.ToLowerInvariant());
            // An unknown gate is logged against the part's UId, and "Card" and -1 are still
            // returned so the caller writes them.
            if (gate == null)
            {
                // error
                result = false;
                this.Dependency.ErrorFeedback.LogPartError(ErrorKind.InternalColError, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, null, null, "GateName"));
            }
            else
            {
                IFamilyTemplateInfo[] templateParamInfo = gate.Family.TemplateParameterInfo;
                if (templateParamInfo != null)
                {
                    // Only the first template parameter of type Cardinality gives the name; if
                    // there is none, the name stays "Card".
                    foreach (IFamilyTemplateInfo templateInfo in templateParamInfo)
                    {
                        if (templateInfo.Type == Ident.TemplateType.Cardinality)
                        {
                            cardName = templateInfo.Name;
                            break;
                        }
                    }
                }

                // Runs before "Card" is restored below, so the lookup uses the name found in the
                // gate family.
                result &= GetTemplateCardinalityValue(cardName, out cardValue);

                // When the family has no template parameters, the V11 name is always "Card",
                // whatever name was used for the lookup.
                if (templateParamInfo == null || templateParamInfo.Length == 0)
                {
                    cardName = "Card";
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the cardinality value for V12 compatibility, as there can be several cardinality ports for a
        /// V11 client so we have to get the V11 cardinality based on the V12 one.
        /// </summary>
        /// <param name="cardName">Cardinality name from Building Block interface</param>
        /// <param name="cardValue">Detected value</param>
        /// <returns>success</returns>
        protected bool GetTemplateCardinalityValue(string cardName, out int cardValue)
        {
            // With no matching name the method returns false and a value of 0.
            bool result = false;
            cardValue = 0;

            foreach (TemplateCardinalityV12 templateCardinality in PartData.TemplateCardinalities)
            {
                // The match is exact and case-sensitive, so "card" does not match "Card".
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
        /// Update and flush the connections.
        /// </summary>
        /// <returns>True means succesfully and false vice versa</returns>
        protected bool UpdateAndFlushConnections()
        {
            bool result = true;

            // The entries are treated as ConnectionToPartDataV12, but an entry that is a call-part
            // parameter goes to the call-part specific V11 method.
            if (PartData.InvisibleConnections != null)
            {
                foreach (ConnectionToPartDataV12 pinName in PartData.InvisibleConnections)
                {
                    if (pinName is ConnectionToCallPartParameterDataV12)
                    {
                        // The cast expects the V11 part to be a call part whenever a call-part
                        // parameter connection has been stored.
                        result &= ((IExchangeCallPartV11)m_ExchangePart).AddInvisibleForParameterConnection(pinName.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddInvisibleForConnection(pinName.ConnectionName);
                    }
                }
            }

            if (PartData.NegatedConnections != null)
            {
                foreach (ConnectionToPartDataV12 pinName in PartData.NegatedConnections)
                {
                    if (pinName is ConnectionToCallPartParameterDataV12)
                    {
                        result &= ((IExchangeCallPartV11)m_ExchangePart).AddNegationForParameterConnection(pinName.ConnectionName);
                    }
                    else
                    {
                        result &= m_ExchangePart.AddNegationForConnection(pinName.ConnectionName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Update and flush the template variables.
        /// </summary>
        /// <returns>True means succesfully and false vice versa</returns>
        protected bool UpdateAndFlushTemplateVariables()
        {
            bool result = true;

            // Several V12 cardinalities become one V11 template made from the gate's cardinality
            // parameter; if the lookup fails, the false result is kept and the template is still
            // written.
            if (PartData.TemplateCardinalities != null && PartData.TemplateCardinalities.Count > 0)
            {
                string gateCard;
                int cardValue;
                result &= GetV11CardNameAndValue(out gateCard, out cardValue);

                result &= m_ExchangePart.AddTemplate(gateCard, cardValue);
            }

            if (PartData.TemplateTypes != null)
            {
                foreach (TemplateTypeV12 type in PartData.TemplateTypes)
                {
                    // V11 takes only the type name, so the Auto flag is not written.
                    result &= m_ExchangePart.AddTemplate(type.Name, type.Type.Name);
                }
            }

            if (PartData.TemplateOperations != null)
            {
                foreach (TemplateOperationV12 templateOperation in PartData.TemplateOperations)
                {
                    // The V11 call takes the operation first and then the name, which is the
                    // reverse of the V12 AddTemplateOperation.
                    result &= m_ExchangePart.AddTemplateOperation(templateOperation.Operation, templateOperation.Name);
                }
            }

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddUId" />.
        /// </summary>
        /// <param name="uId">Internal Id of the part</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddUId(int uId)
        {
            bool result = true;

            m_PartData.UId = uId;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddGate" />.
        /// </summary>
        /// <param name="gate">Gate name of the part</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddGate(string gate)
        {
            bool result = true;

            m_PartData.Gate = gate;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddDisableENO" />.
        /// </summary>
        /// <param name="disableENO">If enabled, the system disables ENO output of the part</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddDisableENO(bool disableENO)
        {
            bool result = true;

            m_PartData.DisableENO = disableENO;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddCommentId" />.
        /// </summary>
        /// <param name="commentId">uId of the network comment</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddCommentId(int commentId)
        {
            bool result = true;

            m_PartData.CommentId = commentId;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddCommentString" />.
        /// </summary>
        /// <param name="comment">comment of the network</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddCommentString(string comment)
        {
            bool result = true;

            m_PartData.CommentString = comment;

            return result;
        }

        /// <summary>
        /// Convert <see cref="IExchangePartV12.AddTemplateCardinality" /> to V1.
        /// </summary>
        /// <param name="variableName">name of the template</param>
        /// <param name="cardinality">value of the template cardinality</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool result = true;

            // Entries are added to a list, so the same name may appear more than once; the
            // cardinality lookup uses the first match.
            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV12() { Name = variableName, Cardinality = cardinality });

            return result;
        }

        /// <summary>
        /// Convert <see cref="IExchangePartV12.AddTemplateOperation" /> to V1.
        /// </summary>
        /// <param name="variableName">name of the template</param>
        /// <param name="operation">value of the template character</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool result = true;

            m_PartData.TemplateOperations.Add(new TemplateOperationV12() { Name = variableName, Operation = operation });

            return result;
        }

        /// <summary>
        /// Convert <see cref="IExchangePartV12.AddTemplateType" /> to V1.
        /// </summary>
        /// <param name="variableName">name of the template</param>
        /// <param name="ost">type</param>
        /// <param name="isAuto">if the type of the variable is automatically created.</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool result = true;

            m_PartData.TemplateTypes.Add(new TemplateTypeV12() { Name = variableName, Type = ost, Auto = isAuto });

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddEquation" />.
        /// </summary>
        /// <param name="valid">equation is valid.</param>
        /// <param name="equation">equation</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddEquation(bool valid, string equation)
        {
            bool result = true;

            m_PartData.Equation = new EquationContainerV12() { Equation = equation, Valid = valid };

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddViewInfo" />.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="heigth"></param>
        /// <param name="width"></param>
        /// <param name="xpos"></param>
        /// <param name="ypos"></param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool result = true;

            m_PartData.ViewInfo = new ViewInfoDataV12() { Start = start, Heigth = heigth, Width = width, XPos = xpos, YPos = ypos };

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddNegationForConnection" />.
        /// </summary>
        /// <param name="pinName">pin name of the negation</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddNegationForConnection(string pinName)
        {
            bool result = true;

            // Only the pin name is stored, so this entry is always written through the plain part
            // method, never the call-part one.
            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV12() { ConnectionName = pinName });

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddInvisibleForConnection" />.
        /// </summary>
        /// <param name="pinName">pin name of the invisible pin</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddInvisibleForConnection(string pinName)
        {
            bool result = true;

            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV12() { ConnectionName = pinName });

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangePartV12.AddLayer" />.
        /// </summary>
        /// <param name="layer">layer of the part</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;

            m_PartData.Layer = layer;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IUpdateAndFlushData.UpdateAndFlushData" />.
        /// </summary>
        /// <returns>True means succesfully and false vice versa</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            // Steps continue after a failure, and the result is the AND of all steps.
            bool result = true;

            // The true argument to CheckConsistency belongs to PartDataV12; the consistency check
            // must run before any field is read.
            PartData.CheckConsistency(true);

            if (PartData.CommentId != null)
            {
                result &= m_ExchangePart.AddCommentId((int)PartData.CommentId);
            }

            if (!string.IsNullOrEmpty(PartData.CommentString))
            {
                result &= m_ExchangePart.AddCommentString(PartData.CommentString);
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

            if (PartData.Layer != null)
            {
                result &= m_ExchangePart.AddLayer((ElementLayer)PartData.Layer);
            }

            // Connections and templates are written after the gate so the V11 part already knows
            // its gate; the template step looks the gate up again.
            result &= UpdateAndFlushConnections();

            result &= UpdateAndFlushTemplateVariables();

            // Unset values are null and skipped, so missing data leaves the V11 defaults in place.
            if (PartData.UId != null)
            {
                result &= m_ExchangePart.AddUId((int)PartData.UId);
            }

            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV12 viewInfo = PartData.ViewInfo;
                result &= m_ExchangePart.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }

            return result;
        }
    }
}
