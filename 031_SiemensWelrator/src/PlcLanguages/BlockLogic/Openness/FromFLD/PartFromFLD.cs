using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.Data;
using TemplateInfoType = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    /// <summary>
    /// This class implements the IExchangePartEOM interface.
    /// </summary>
    internal class PartFromFLD : ElementFromFLD, IExchangePartEOM
    {
        private int? m_UId;
        private string m_Gate;
        private bool? m_DisableENO;
        private int? m_CommentId;

        private IList<TemplateType> m_TemplateTypes = new List<TemplateType>();
        private IList<TemplateCardinality> m_TemplateCardinalities = new List<TemplateCardinality>();
        private IList<TemplateOperation> m_TemplateOperations = new List<TemplateOperation>();
        private IList<ConnectionToPartData> m_NegatedConnections = new List<ConnectionToPartData>();
        private IList<ConnectionToPartData> m_InvisibleConnections = new List<ConnectionToPartData>();
        private Data.EquationContainer m_Equation;

        /// <summary>
        /// Initializes a new instance of the PartFromFLD class.
        /// It is set in a specific Net.
        /// </summary>
        /// <param name="netFromFLD">NetEOM.</param>
        public PartFromFLD(NetFromFLD netFromFLD)
            : base(netFromFLD)
        {
        }

        /// <summary>
        /// Getter for the list of negated connections.
        /// </summary>
        protected IList<ConnectionToPartData> NegatedConnections
        {
            get { return m_NegatedConnections; }
        }

        /// <summary>
        /// Getter for the list of invisible connections.
        /// </summary>
        protected IList<ConnectionToPartData> InvisibleConnections
        {
            get { return m_InvisibleConnections; }
        }

        /// <summary>
        /// Getter for the value which is used as the UId of the part.
        /// </summary>
        protected int? UId
        {
            get { return m_UId; }
        }

        /// <summary>
        /// Getter for disabling ENO of a part.
        /// </summary>
        protected bool? DisableENO
        {
            get { return m_DisableENO; }
        }

        /// <summary>
        /// Getter for the value of the CommentId of the element.
        /// </summary>
        protected int? CommentId
        {
            get { return m_CommentId; }
        }

        /// <summary>
        /// Getter for the Equation of the element.
        /// </summary>
        protected Data.EquationContainer Equation
        {
            get { return m_Equation; }
        }

        /// <summary>
        /// Getter for the list of template names.
        /// </summary>
        protected IList<TemplateType> TemplateTypes
        {
            get { return m_TemplateTypes; }
        }

        /// <summary>
        /// Getter for the list of template cardinality objects.
        /// </summary>
        protected IList<TemplateCardinality> TemplateCardinalities
        {
            get { return m_TemplateCardinalities; }
        }

        /// <summary>
        /// Getter for the list of template operations.
        /// </summary>
        protected IList<TemplateOperation> TemplateOperations
        {
            get { return m_TemplateOperations; }
        }

        /// <summary>
        /// This is the method that implements PartAttributesOpns and sets the value of Gate name,
        /// UId and DisableENO which is defined only with certain part gates.
        /// </summary>
        /// <returns>PartAttributesOpns.</returns>
        private PartAttributesOpns GetPartAttributesOpns(bool isDisabledENOSupportedByGateAndTarget)
        {
            PartAttributesOpns partAttrOpns = new PartAttributesOpns();
            partAttrOpns.Name = m_Gate;
            partAttrOpns.IsNameDefined = true;

            // An unset UId is written as 0. The normalizer keeps 0 unchanged.
            partAttrOpns.UId = m_UId.GetValueOrDefault();

            // Callers must pass true only when DisableENO has been set. Otherwise .Value throws
            // InvalidOperationException.
            if (isDisabledENOSupportedByGateAndTarget)
            {
                partAttrOpns.DisabledENO = m_DisableENO.Value;
                partAttrOpns.IsDisabledENODefined = true;
            }

            return partAttrOpns;
        }

        /// <summary>
        /// This method makes new instance of <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>,
        /// sets the values of the parameters in that class if they aren't the default ones and returns the class.
        /// </summary>
        /// <returns><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</returns>
        protected PartSequenceGOpns GetPartSequenceGOpns()
        {
            PartSequenceGOpns partSequenceGOpns = new PartSequenceGOpns();

            // The order fixes the order of the sections in the sequence: template values, then
            // invisible, negated and comment.
            SetTemplateValue(partSequenceGOpns);
            SetInvisible(partSequenceGOpns);
            SetNegated(partSequenceGOpns);
            SetComment(partSequenceGOpns);

            return partSequenceGOpns;
        }

        /// <summary>
        /// Adds the values of the Template parameters to the PartSequenceGOpns parameter <paramref name="partSeqOpns">partSeqOpns</paramref>.
        /// </summary>
        /// <param name="partSeqOpns">PartSequenceGOpns to set template value.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="partSeqOpns">partSeqOpns</paramref> == null.
        /// </exception>
        protected virtual void SetTemplateValue(PartSequenceGOpns partSeqOpns)
        {
            if (partSeqOpns == null)
                throw new ArgumentNullException("partSeqOpns");

            if (m_TemplateCardinalities != null)
            {
                if (m_TemplateCardinalities.Count > 0)
                {
                    // Cardinalities are written first, then operations, then types. All three go
                    // into the same TemplateValueList, in this order.
                    foreach (TemplateCardinality templateCardinality in m_TemplateCardinalities)
                        StoreTemplateCardinality(partSeqOpns, templateCardinality.Name,
                            templateCardinality.Cardinality);
                }
            }

            if (m_TemplateOperations != null)
            {
                if (m_TemplateOperations.Count > 0)
                {
                    foreach (TemplateOperation templateOperation in m_TemplateOperations)
                        StoreTemplateOperation(partSeqOpns, templateOperation.Name,
                            templateOperation.Operation);
                }
            }

            if (m_TemplateTypes != null)
            {
                foreach (TemplateType templateType in m_TemplateTypes)
                {
                    // Auto types go into a separate AutomaticTypedList. They never reach
                    // TemplateValueList, and their Type value is ignored.
                    if (templateType.Auto)
                    {
                        // this will write "AutomaticTyped" element into XML, which triggers automatic type evaluation.
                        StoreAutomodeType(partSeqOpns, templateType.Name);
                    }
                    else
                    {
                        StoreTemplateType(partSeqOpns, templateType.Name, templateType.Type);
                    }
                }
            }
        }

        /// <summary>
        /// Triggers automatic evaluation of types via 'AutomaticTyped' XML element.
        /// </summary>
        /// <param name="partSeqOpns"><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</param>
        /// <param name="templateTypeName">Template name corresponding to 'AutomaticTyped' element.</param>
        private static void StoreAutomodeType(PartSequenceGOpns partSeqOpns, string templateTypeName)
        {
            // The list is also recreated when it is flagged as defined but null. The defined flag
            // follows the list.
            if (!partSeqOpns.IsAutomaticTypedListDefined || partSeqOpns.AutomaticTypedList == null)
            {
                partSeqOpns.AutomaticTypedList = new List<AutomaticTypedOpns>();
                partSeqOpns.IsAutomaticTypedListDefined =
                     partSeqOpns.AutomaticTypedList != null;
            }

            partSeqOpns.AutomaticTypedList.Add(new AutomaticTypedOpns()
            {
                Attributes = AutomaticTypedAttributesOpns.Fill(templateTypeName)
            });
        }

        /// <summary>
        /// Stores templateTypeName name value pair of a specified type.
        /// </summary>
        /// <param name="partSeqOpns"><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</param>
        /// <param name="templateTypeName">TemplateName whose type to store.</param>
        /// <param name="type">Type to store.</param>
        protected virtual void StoreTemplateType(PartSequenceGOpns partSeqOpns, 
            string templateTypeName, string type)
        {
            StoreTemplateValue(partSeqOpns, TemplateInfoType.DataType, templateTypeName, type);
        }

        /// <summary>
        /// Stores templateOperationName name value pair of a specified type.
        /// </summary>
        /// <param name="partSeqOpns"><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</param>
        /// <param name="templateOperationName">Operation whose value to store.</param>
        /// <param name="templateOperationValue">Operation value to store.</param>
        protected void StoreTemplateOperation(PartSequenceGOpns partSeqOpns, 
            string templateOperationName, string templateOperationValue)
        {
            StoreTemplateValue(partSeqOpns, TemplateInfoType.Operation, templateOperationName, 
                templateOperationValue);
        }

        /// <summary>
        /// Stores templateCardinalityName name value pair of a specified type.
        /// </summary>
        /// <param name="partSeqOpns"><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</param>
        /// <param name="templateCardinalityName">Cardinality whose value to store - Cardinality value is stored as string.</param>
        /// <param name="templateCardinalityValue">Cardinality value to store.</param>
        protected void StoreTemplateCardinality(PartSequenceGOpns partSeqOpns, 
            string templateCardinalityName, int templateCardinalityValue)
        {
            StoreTemplateValue(partSeqOpns, TemplateInfoType.Cardinality, templateCardinalityName,
                templateCardinalityValue.ToString()); // Special case: converting int to string.
        }

        /// <summary>
        /// Stores templateValueName name value pair of a specified type.
        /// </summary>
        /// <param name="partSeqOpns"><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</param>
        /// <param name="type">Type of template.</param>
        /// <param name="templateName">TemplateName whose value to store.</param>
        /// <param name="templateValue">Template value to store.</param>
        protected void StoreTemplateValue(PartSequenceGOpns partSeqOpns, TemplateInfoType type, 
            string templateName, string templateValue)
        {
            EnsureTemplateValueListExists(partSeqOpns);

            partSeqOpns.TemplateValueList.Add(TemplateValueOpns.Fill(type, templateName, 
                templateValue));
        }

        /// <summary>
        /// Ensures that the template value list exists in <paramref name="partSeqOpns">partSeqOpns</paramref>.
        /// </summary>
        /// <param name="partSeqOpns"><see cref="Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD.PartSequenceGOpns">PartSequenceGOpns</see>.</param>
        protected void EnsureTemplateValueListExists(PartSequenceGOpns partSeqOpns)
        {
            // Only the defined flag is checked. A list flagged as defined but null makes the
            // following Add throw NullReferenceException.
            if (!partSeqOpns.IsTemplateValueListDefined)
            {
                partSeqOpns.TemplateValueList = new List<TemplateValueOpns>();
                partSeqOpns.IsTemplateValueListDefined = true;
            }
        }

        /// <summary>
        /// Adds the values of the invisible parameters to the PartSequenceGOpns parameter <paramref name="partSeqOpns">partSeqOpns</paramref>.
        /// </summary>
        /// <param name="partSeqOpns">PartSequenceGOpns to add values of the invisible.</param>
        private void SetInvisible(PartSequenceGOpns partSeqOpns)
        {
            if (m_InvisibleConnections != null)
            {
                foreach (var connection in m_InvisibleConnections)
                {
                    // Lists are created only on the first entry, so parts without invisible or
                    // negated pins write no empty list.
                    if (!partSeqOpns.IsInvisibleListDefined)
                    {
                        partSeqOpns.InvisibleList = new List<InvisibleOpns>();
                        partSeqOpns.IsInvisibleListDefined = true;
                    }

                    partSeqOpns.InvisibleList.Add(new InvisibleOpns
                        {
                            Attributes = InvisibleAttributeOpns.Fill(connection.ConnectionName)
                        });
                }
            }
        }

        /// <summary>
        /// Adds the values of the negated parameters to the PartSequenceGOpns parameter <paramref name="partSeqOpns">partSeqOpns</paramref>.
        /// </summary>
        /// <param name="partSeqOpns">PartSequenceGOpns to add values of the negated.</param>
        private void SetNegated(PartSequenceGOpns partSeqOpns)
        {
            // Don't write empty parts
            if (m_NegatedConnections != null)
            {
                foreach (var connection in m_NegatedConnections)
                {
                    if (!partSeqOpns.IsNegatedListDefined)
                    {
                        partSeqOpns.NegatedList = new List<NegatedOpns>();
                        partSeqOpns.IsNegatedListDefined = true;
                    }

                    partSeqOpns.NegatedList.Add(new NegatedOpns
                        {
                            Attributes = NegatedAttributesOpns.Fill(connection.ConnectionName)
                        });
                }
            }
        }
        /// <summary>
        /// Adds the values of the Comment parameter to the PartSequenceGOpns parameter <paramref name="partSeqOpns">partSeqOpns</paramref>.
        /// </summary>
        /// <param name="partSeqOpns">PartSequenceGOpns to add values of the comment.</param>
        private void SetComment(PartSequenceGOpns partSeqOpns)
        {
            // A comment id of 0 or no id at all means there is no comment.
            if (m_CommentId.HasValue && m_CommentId.Value != 0)
            {
                // The compile unit must implement IElementCommentDictionary, or the cast throws
                // InvalidCastException.
                IDictionary<CultureInfo, string> commentDictionary =
                    ((IElementCommentDictionary)NetFromFLD.CompileUnit).GetElementCommentDictionary(
                    m_CommentId.Value);

                if (commentDictionary != null)
                {
                    // The comment is always tagged as FBD, whatever language the net has.
                    partSeqOpns.Comment = CommentOpns.Fill(commentDictionary,
                        ProgrammingLanguage.FBD);
                    partSeqOpns.IsCommentDefined = true;
                }
            }
        }

        #region IExchangePartEOM Members

        /// <summary>
        /// This is the method for setting value to UId.
        /// </summary>
        /// <param name="uId">UId.</param>
        /// <returns>True if value is set, false otherwise.</returns>
        public bool AddUId(int uId)
        {
            m_UId = uId;
            return true;
        }

        /// <summary>
        /// This is the method for setting value to the connection pin of the part.
        /// </summary>
        /// <param name="gate">Connection pin name.</param>
        /// <returns>True if value is set, false otherwise.</returns>
        public bool AddGate(string gate)
        {
            m_Gate = gate;
            return true;
        }

        /// <summary>
        /// This is the method for setting value to DisableENO.
        /// </summary>
        /// <param name="disableENO">DisableENO.</param>
        /// <returns>True if value is set, false otherwise.</returns>
        public bool AddDisableENO(bool disableENO)
        {
            m_DisableENO = disableENO;
            return true;
        }

        /// <summary>
        /// This is the method for adding the CommentId of the part.
        /// </summary>
        /// <param name="commentId">CommentId.</param>
        /// <returns>True if the commentId is added, false otherwise.</returns>
        public bool AddCommentId(int commentId)
        {
            m_CommentId = commentId;
            return true;
        }

        /// <summary>
        /// This is the method for setting value TemplateCardinality.
        /// </summary>
        /// <param name="variableName">Variable name.</param>
        /// <param name="cardinality">Cardinality.</param>
        /// <returns>True if values are set, false otherwise.</returns>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            TemplateCardinality templateCardinality = new TemplateCardinality();
            templateCardinality.Name = variableName;
            templateCardinality.Cardinality = cardinality;

            m_TemplateCardinalities.Add(templateCardinality);

            return true;
        }

        /// <summary>
        /// This is the method for setting value TemplateOperation.
        /// </summary>
        /// <param name="variableName">Variable name.</param>
        /// <param name="operation">Operation.</param>
        /// <returns>True if values are set, false otherwise.</returns>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            TemplateOperation templateOperation = new TemplateOperation();
            templateOperation.Name = variableName;
            templateOperation.Operation = operation;

            m_TemplateOperations.Add(templateOperation);

            return true;
        }

        /// <summary>
        /// This is the method for setting value TemplateType.
        /// </summary>
        /// <param name="variableName">Variable name.</param>
        /// <param name="operandType">Operand type.</param>
        /// <returns>True if values are set, false otherwise.</returns>
        public bool AddTemplateType(string variableName, string operandType, bool isAuto)
        {
            TemplateType templateType = new TemplateType();
            templateType.Name = variableName;
            templateType.Type = operandType;
            templateType.Auto = isAuto;

            m_TemplateTypes.Add(templateType);

            return true;
        }

        /// <summary>
        /// This is the method for setting value to Equation.
        /// </summary>
        /// <param name="equation">Equation.</param>
        /// <returns>True if value is set, false otherwise.</returns>
        public bool AddEquation(string equation)
        {
            m_Equation = new Data.EquationContainer();
            // A newly added equation starts as not valid.
            m_Equation.Valid = false;
            m_Equation.Equation = equation;

            return true;
        }

        /// <summary>
        /// This is the method for setting value to connection pin of operand.
        /// </summary>
        /// <param name="pinName">Pin name.</param>
        /// <returns>True if value is set, false otherwise.</returns>
        public bool AddNegationForConnection(string pinName)
        {
            Data.ConnectionToPartData connection = new Data.ConnectionToPartData();
            connection.ConnectionName = pinName;

            m_NegatedConnections.Add(connection);

            return true;
        }

        /// <summary>
        /// This is the method for setting value to connection pin of operand.
        /// </summary>
        /// <param name="pinName">Pin name.</param>
        /// <returns>True if value is set, false otherwise.</returns>
        public bool AddInvisibleForConnection(string pinName)
        {
            Data.ConnectionToPartData connection = new Data.ConnectionToPartData();
            connection.ConnectionName = pinName;

            m_InvisibleConnections.Add(connection);

            return true;
        }

        /// <summary>
        /// This method is getting called when everything is read about the part.
        /// </summary>
        /// <returns>True if the part is correctly read, false otherwise.</returns>
        public virtual bool Done(CreateDependency dependency)
        {
            // The base part cannot be finished. Derived parts must override this, and calling it
            // on a plain part added through AddPart throws.
            throw new InvalidOperationException();
        }
        #endregion
    }
}
