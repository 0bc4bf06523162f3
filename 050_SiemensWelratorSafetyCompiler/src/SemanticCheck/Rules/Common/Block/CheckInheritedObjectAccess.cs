/*
 * Warns with CASE_NOT_IMPLEMENTED for every write usage in the current F-block where the written
 * member lies in an inherited DB and the usage's ident is a GlobalAccessWrapper. The ident manager
 * registration is held only while the accesses are scanned, and it is released when the using
 * block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckInheritedObjectAccess : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Precondition: a current F-block is needed for the content lookup and for the ident
            // manager registration.
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            }
            var result = new List<IFeedbackEntry>();

            IPlainSourceBlockContent plainSourceBlockContent = context.GetKopFupContent(context.CurrentFBlock);

            // The registration is disposed at the end of the block even if an exception is thrown,
            // so member lookups such as IsInInheritedDB happen only inside this scope.
            using (context.CurrentFBlock.RegisterIdentManager(false))
            {
                // Only WRITE accesses are considered; reads of inherited members are not reported.
                foreach (var blockAccess in plainSourceBlockContent.PlainGlobalAccesses.BlockAccesses.Where(
                    t => t.AccessType == AccessType.WRITE))
                {
                    // Both conditions must hold for a usage: the ident is a GlobalAccessWrapper
                    // and its member is in an inherited DB. Each matching usage yields its own
                    // entry.
                    foreach (var blockUsage in blockAccess.Usages.Where(
                        bU => (bU.Ident is GlobalAccessWrapper) && (bU.Ident.Member.IsInInheritedDB)))
                    {
                        result.Add(CreateErrorMessage(context, FeedbackMessage.CASE_NOT_IMPLEMENTED,
                            blockAccess.AccessedMember, blockUsage));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a WARNING entry for the usage's code section that carries the accessed member's
        /// full qualified name.
        /// </summary>
        private IFeedbackEntry CreateErrorMessage(ISemanticContext context, FeedbackMessage messageId,
            IFDataMember accessedMember, IBlockUsages blockUsage)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(
                context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(context, blockUsage),
                MessageClass.WARNING, messageId, blockUsage.UsedInBlock,
                context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                context.Analyzer.SemanticCheckHelper.GetFullQualifiedName(accessedMember));
        }
    }
}
