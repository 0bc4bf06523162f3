/*
 * Counts structured members (UDT, STRUCT and FB) in the current block's interface, descending into
 * each one. It then adds the value of the virtual StructuredTypeCountExtension, which is zero here
 * and can be overridden by derived rules, and issues one warning if the total exceeds
 * MaximumStructuresAllowed. The count is produced lazily by iterators and materialised in Check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Check if the cpu reached the limitation of maximum structured types.
    /// </summary>
    internal class CheckMaximumStructuredTypesCount : ISemanticRule
    {
        #region Members
        /// <summary>
        /// The comparison is strict, so a total of 252 gives no warning and 253 gives one.
        /// </summary>
        private const int MaximumStructuresAllowed = 252;
        #endregion

        #region protected members
        /// <summary>
        /// Additional count of structured types, added by derived rules.
        /// </summary>
        protected virtual int StructuredTypeCountExtension(ISemanticContext context) { return 0; }
        #endregion

        #region ISemanticRule Members

        /// <summary>
        /// Returns a feedback entry list. Is executed for each safety block in the project.
        /// </summary>
        /// <param name="context">Semantic check context.</param>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Only a null context is rejected here; a null CurrentFBlock would fail later, when
            // its interface is read.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // ToList runs the lazy CheckCount iterator, so the count and any exception happen
            // inside this call.
            return CheckCount(context).ToList();
        }
        #endregion

        #region Private Methods
        private IEnumerable<IFeedbackEntry> CheckCount(ISemanticContext context)
        {
            // The count is computed once per Check call, and the result holds either zero entries
            // or one.
            if (StructuredTypeCount(context) > MaximumStructuresAllowed)
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                  MessageClass.WARNING,
                  FeedbackMessage.CPU_POTENTIALLY_REACHED_NUMBER_REFERENCE_DATA, context.CurrentFBlock,
                  FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(context.CurrentFBlock),
                  context.CurrentFBlock.Name, MaximumStructuresAllowed.ToString());

                yield return feedbackEntry;
            }
        }
        private int StructuredTypeCount(ISemanticContext context)
        {
            // Example: an interface with one STRUCT that holds two UDT members and one INT counts
            // 3, plus the extension.
            return GetAllStructuredMembersDeep(context.CurrentFBlock.BlockInterface).Count() + StructuredTypeCountExtension(context);
        }

        /// <summary>
        /// Depth-first and pre-order: a structured member is yielded before its own structured
        /// descendants.
        /// </summary>
        private IEnumerable<IFDataMember> GetAllStructuredMembersDeep(IContainedMembers containedMembers)
        {
            foreach (IFDataMember child in containedMembers.Children)
            {
                // Non-structured members are neither counted nor descended into, so any structured
                // children below them are not reached.
                if (IsStructuredType(child))
                {
                    yield return child;
                    // Recursion uses the member itself as the container, which makes the depth
                    // limited only by the nesting of the data.
                    foreach (IFDataMember childOfChild in GetAllStructuredMembersDeep(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        private bool IsStructuredType(IFDataMember t)
        {
            bool isStructuredType = t.AreYouA(DataMemberContext.UDT) || t.AreYouA(DataMemberContext.STRUCT) || t.AreYouA(DataMemberContext.FB);
            // An array whose element type is structured stops the check with
            // NotImplementedException instead of being counted.
            if (isStructuredType && t.AreYouA(DataMemberContext.ARRAY))
            {
                throw new NotImplementedException("Array of structs or array of UDTs are not supported yet...");
            }
            return isStructuredType;
        }
        #endregion
    }
}
