/*
 * Decides whether any template parameter shown in the header of the old or the new instruction has
 * a different value in the new polymorphic part than in the old one. Names of visible parameters
 * are gathered from both instructions' TemplateParameterInfo, sorted by kind (cardinality, type,
 * operation) and kept once each. Name-to-value dictionaries from the old and new polymorphic parts
 * are then compared name by name. A name found on one side only counts as a change, one found on
 * neither side does not, and every input comes from the UpdateLREFVersionData given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    /// <summary>
    /// Used to check if any 'visible' template parameters have changed.
    /// 'Visible' meaning: template parameters positioned in the header (Header or Both)
    /// of the old or the new instruction.
    /// </summary>
    internal class VisibleTemplateValueHasBeenChangedCheck
    {
        /// <summary>
        /// The version data is required and is the only state the check reads; passing null throws
        /// ArgumentNullException before anything is stored.
        /// </summary>
        public VisibleTemplateValueHasBeenChangedCheck(UpdateLREFVersionData updateLREFVersionData)
        {
            if (updateLREFVersionData == null)
            {
                throw new ArgumentNullException("updateLREFVersionData");
            }
            m_UpdateLREFVersionData = updateLREFVersionData;
        }


        /// <summary>
        /// Returns true as soon as at least one visible cardinality, operation or type differs. The
        /// loops never break early, so every name is still checked, but the result is the same
        /// either way.
        /// </summary>
        public bool DidAnyVisibleTemplateValueChange()
        {
            bool didTemplatedValueChange = false;

            IList<string> visibleTemplateCardinalities;
            IList<string> visibleTemplateOperations;
            IList<string> visibleTemplateTypes;
            GetListsOfVisibleTemplateVariables(out visibleTemplateCardinalities, out visibleTemplateOperations, out visibleTemplateTypes);

            // The dictionaries are fetched only when at least one visible name exists; otherwise
            // the method returns false without reading the polymorphic parts.
            if (((visibleTemplateCardinalities != null && visibleTemplateCardinalities.Count > 0) ||
                (visibleTemplateOperations != null && visibleTemplateOperations.Count > 0) ||
                (visibleTemplateTypes != null && visibleTemplateTypes.Count > 0)))
            {
                IDictionary<string, ISplSwType>  oldParamNameType;
                IDictionary<string, string > oldOperationNameType;
                IDictionary<string, int /* cardinality */> oldCardinalityNameValue;

                // Any of these dictionaries can stay null when the matching polymorphic part is
                // null; the lookups below treat a null dictionary as having no entry.
                GetOldTemplateParameterValues(out oldParamNameType, out oldOperationNameType, out oldCardinalityNameValue);

                IDictionary<string,ISplSwType>  newParamNameType;
                IDictionary<string,string > newOperationNameType;
                IDictionary<string,int /* cardinality */> newCardinalityNameValue;

                GetNewTemplateParameterValues(out newParamNameType, out newOperationNameType, out newCardinalityNameValue);

                if (visibleTemplateCardinalities != null && visibleTemplateCardinalities.Count > 0)
                {
                        foreach (string visibleTemplateCardinality in visibleTemplateCardinalities)
                        {
                            int? oldCardinalityValue = GetTemplateCard(visibleTemplateCardinality, oldCardinalityNameValue);
                            int? newCardinalityValue = GetTemplateCard(visibleTemplateCardinality, newCardinalityNameValue);
                            // The exclusive-or of the two "has no value" flags is true exactly
                            // when one side has a value and the other does not; for example, old 3
                            // and new absent is a change, while absent on both sides falls through
                            // both branches.
                            if (!oldCardinalityValue.HasValue ^ !newCardinalityValue.HasValue) //exclusive-or
                            {
                                // the card might have been removed or added
                                didTemplatedValueChange = true;
                            }
                            else if (oldCardinalityValue.HasValue && newCardinalityValue.HasValue &&
                                    (oldCardinalityValue.Value != newCardinalityValue.Value))
                            {
                                // the card changed
                                didTemplatedValueChange = true;
                            }
                    }

                }
                if (visibleTemplateOperations != null && visibleTemplateOperations.Count > 0)
                {
                        foreach (string visibleTemplateOperation in visibleTemplateOperations)
                        {
                            string oldOperation;
                            // A missing operation is mapped to null, so String.Equals treats
                            // absent on both sides as equal, while absent against "Add" counts as
                            // a change.
                            if (oldOperationNameType == null || !oldOperationNameType.TryGetValue(visibleTemplateOperation, out oldOperation))
                            {
                                oldOperation = null;
                            }
                            string newOperation;
                            if (newOperationNameType == null || !newOperationNameType.TryGetValue(visibleTemplateOperation, out newOperation))
                            {
                                newOperation = null;
                            }
                            // The comparison ignores case, so old "ADD" and new "add" are not
                            // reported as a change.
                            if (!String.Equals(oldOperation, newOperation,
                                StringComparison.InvariantCultureIgnoreCase))
                            {
                                didTemplatedValueChange = true;
                            }
                        }
                }
                if (visibleTemplateTypes != null && visibleTemplateTypes.Count > 0)
                {
                    foreach (string visibleTemplateType in visibleTemplateTypes)
                    {
                        ISplSwType oldType = GetTemplateType(visibleTemplateType, oldParamNameType);
                        ISplSwType newType = GetTemplateType(visibleTemplateType, newParamNameType);
                        // Types are compared by Name ignoring case, so two distinct type objects
                        // with the same name count as unchanged.
                        if (oldType == null ^ newType == null) //exclusive-or
                        {
                            // the type might have been removed or added
                            didTemplatedValueChange = true;
                        }
                        else if (oldType != null && newType != null &&
                                !String.Equals(oldType.Name, newType.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // the type changed
                            didTemplatedValueChange = true;
                        }
                    }
                }
            }

            return didTemplatedValueChange;
        }

        /// <summary>
        /// Returns null when the dictionary is null or lacks the name; the nullable result lets the
        /// caller tell an absent cardinality apart from a real value of 0.
        /// </summary>
        private int? GetTemplateCard(string visibleTemplateCardinality,
            IDictionary<string, int> cardinalityNameValue)
        {
            if (cardinalityNameValue != null && cardinalityNameValue.ContainsKey(visibleTemplateCardinality))
            {
                return cardinalityNameValue[visibleTemplateCardinality];
            }

            return null;
        }

        private ISplSwType GetTemplateType(string visibleTemplateType, IDictionary<string, ISplSwType> paramNameType)
        {
            if (paramNameType != null && paramNameType.ContainsKey(visibleTemplateType))
            {
                return paramNameType[visibleTemplateType];
            }

            return null;
        }

        /// <summary>
        /// The out parameters are set to null first because C# requires them to be assigned even
        /// when the null-conditional call is skipped for a missing old polymorphic part; the fqn
        /// output is not used.
        /// </summary>
        private void GetOldTemplateParameterValues(out IDictionary<string, ISplSwType> oldParamNameType,
            out IDictionary<string, string> oldOperationNameType, out IDictionary<string, int> oldCardinalityNameValue)
        {
            oldParamNameType = null;
            oldOperationNameType = null;
            oldCardinalityNameValue = null;
            string fqn;

            m_UpdateLREFVersionData.OldPolymorphicPart?.GetTemplateParameterDictionaries(out fqn, 
                out oldParamNameType, out oldOperationNameType, out oldCardinalityNameValue);
        }

        /// <summary>
        /// Mirrors the old-side method for the new polymorphic part, with the same null defaults
        /// when that part is missing.
        /// </summary>
        private void GetNewTemplateParameterValues(out IDictionary<string, ISplSwType> newParamNameType,
            out IDictionary<string, string> newOperationNameType, out IDictionary<string, int> newCardinalityNameValue)
        {
            string fqn;
            newParamNameType = null;
            newOperationNameType = null;
            newCardinalityNameValue = null;

            m_UpdateLREFVersionData.NewPolymorphicPart?.GetTemplateParameterDictionaries(out fqn, 
                out newParamNameType, out newOperationNameType, out newCardinalityNameValue);
        }

        /// <summary>
        /// Each list is created only when its first parameter of that kind is seen, so a kind with
        /// no visible parameter stays null, which is why callers check for both null and Count.
        /// </summary>
        private void GetListsOfVisibleTemplateVariables(out IList<string> visibleTemplateCardinalities, out IList<string> visibleTemplateOperations, out IList<string> visibleTemplateTypes)
        {
            visibleTemplateCardinalities = null;
            visibleTemplateOperations = null;
            visibleTemplateTypes = null;

            foreach (TemplateParameter templateParameter in GetVisibleTemplateParameters())
            {
                switch (templateParameter.Type)
                {
                    case TemplateType.Card:
                        if (visibleTemplateCardinalities == null)
                        {
                            visibleTemplateCardinalities = new List<string>();
                        }
                        // A parameter present in both the old and the new instruction is yielded
                        // twice, so Contains keeps each name only once per list.
                        if (!visibleTemplateCardinalities.Contains(templateParameter.Name))
                        {
                            visibleTemplateCardinalities.Add(templateParameter.Name);
                        }
                        break;
                    case TemplateType.Type:
                        if (visibleTemplateTypes == null)
                        {
                            visibleTemplateTypes = new List<string>();
                        }
                        if (!visibleTemplateTypes.Contains(templateParameter.Name))
                        {
                            visibleTemplateTypes.Add(templateParameter.Name);
                        }
                        break;
                    case TemplateType.Op:
                        if (visibleTemplateOperations == null)
                        {
                            visibleTemplateOperations = new List<string>();
                        }
                        if (!visibleTemplateOperations.Contains(templateParameter.Name))
                        {
                            visibleTemplateOperations.Add(templateParameter.Name);
                        }
                        break;
                    default:
                        // Any TemplateType other than Card, Type or Op stops the check with
                        // NotImplementedException instead of being ignored.
                        throw new NotImplementedException(String.Format("Unhandled TemplateParameter.Type = {0}", templateParameter.Type));
               }
            }
        }

        /// <summary>
        /// This is a lazy iterator, so the filtering and any exception from the switch above happen
        /// while the caller enumerates, not when the method is called.
        /// </summary>
        private IEnumerable<TemplateParameter> GetVisibleTemplateParameters()
        {
            foreach (TemplateParameter templateParameter in GetAllTemplateParameters())
            {
                // Yields only the visible template parameters
                if (IsVisibleTemplateParmeter(templateParameter))
                {
                    yield return templateParameter;
                }
            }
        }


        /// <summary>
        /// Both and Header count as visible; every other position returns false.
        /// </summary>
        private bool IsVisibleTemplateParmeter(TemplateParameter templateParameter)
        {
            // Only template parameters positioned in the header are visible
            switch (templateParameter.Pos)
            {
                case TemplatePos.Both:
                case TemplatePos.Header:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Yields the old instruction's parameters first, then the new one's. A null instruction or
        /// a null TemplateParameterInfo is skipped, so an instruction that is missing contributes
        /// nothing.
        /// </summary>
        private IEnumerable<TemplateParameter> GetAllTemplateParameters()
        {
            // Get old template parameters
            if (m_UpdateLREFVersionData.OldInstruction?.TemplateParameterInfo != null)
            {
                foreach (TemplateParameter templateParameter in m_UpdateLREFVersionData.OldInstruction.TemplateParameterInfo)
                {
                    yield return templateParameter;
                }
            }
            // Get new template parameters
            if (m_UpdateLREFVersionData.NewInstruction?.TemplateParameterInfo != null)
            {
                foreach (TemplateParameter templateParameter in m_UpdateLREFVersionData.NewInstruction.TemplateParameterInfo)
                {
                    yield return templateParameter;
                }
            }
        }

        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        private UpdateLREFVersionData m_UpdateLREFVersionData ;
    }
}
