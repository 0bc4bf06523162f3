/*
 * Checks how F-communications are used across the context's plain trees. Check first gathers the
 * distinct communications that any plain tree lists as used, then runs three checks that append to
 * one shared list. The first check warns for each communication a plain tree shares with another
 * tree. The second reports an error for each CPU communication that no tree uses. The third
 * reports an error for each used receiving (Direction.Down) communication whose ACK_REI is never
 * written. For that third check the class acts as a node visitor: it walks every code block's nets
 * and nodes and fills one set with the communications whose instance has ACK_REI written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Post
{
    /// <summary>
    /// Provides check for the use of FDB_Communication instances
    /// </summary>
    internal class CheckUsedFCommunications
        : ISemanticRule, IFNodeVisitor<HashSet<IFCommunication>, bool>
    {
        /// <summary>
        /// Compared by exact string equality with the member name of a global access. This
        /// comparison is what identifies a write to the reintegration acknowledge.
        /// </summary>
        private const string AckReiMemberName = "ACK_REI";

        #region ISemanticRule

        /// <summary>
        /// Returns feedback entries regarding the check of the FDB_Communication instances.
        /// </summary>
        /// <param name="context"> The semantic context of the safety Compiler </param>
        /// <returns> A list of feedback-entries.</returns>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentCpu == null)
            {
                throw new ArgumentException("context.CurrentCpu must not be null!");
            }

            List<IFeedbackEntry> fEntries = new List<IFeedbackEntry>();
            // Materialized once, so the two checks that enumerate it do not each rerun the query
            // over all plain trees.
            var usedFCommunications = GetUsedCommunications(context).ToList();

            // The three checks are independent of each other; their order only decides the order
            // of the entries in the result.
            CheckIfFCommunicationIsUsedInMultipleRuntimegroups(context, fEntries);
            CheckIfFCommunicationIsUsedInSafetyProgram(context, usedFCommunications, fEntries);
            // The reintegration set is built here by visiting every code block, and only the third
            // check uses it.
            CheckIfReceiverFCommunicationUsesReintegration(context, usedFCommunications, GetCommunicationsWithReIntegration(context), fEntries);

            return fEntries;
        }

        #endregion

        #region IFNodeVisitor<HashSet<IFCommunication>, bool>

        /// <summary>
        /// This method visits PLAIN source block content to find all IFCommunication using statements.
        /// </summary>
        /// <param name="blockContent">
        /// The block to visit.
        /// </param>
        /// <param name="data">
        /// The set of IFCommunications that are used in ack_rei write statements.
        /// </param>
        /// <returns>
        /// <c>false</c> in case the whole translation should be stopped; otherwise <c>true</c>
        /// </returns>
        public bool Visit(IPlainSourceBlockContent blockContent, HashSet<IFCommunication> data)
        {
            if (blockContent == null)
            {
                throw new ArgumentNullException("blockContent");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // All stops at the first net that returns false. Node visits in this class always
            // return true, so every net is visited.
            return blockContent.Nets.All(t => Visit(t, data));
        }

        /// <summary>
        /// This method visits nets to find all IFCommunication using statements.
        /// </summary>
        /// <param name="net">
        /// The net to visit
        /// </param>
        /// <param name="data">
        /// The set of IFCommunications that are used in ack_rei write statements.
        /// </param>
        /// <returns>
        /// <c>false</c> in case the whole translation should be stopped; otherwise <c>true</c>
        /// </returns>
        public bool Visit(IFNet net, HashSet<IFCommunication> data)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Every node of the net is visited, since no node visit returns false.
            return net.FNodes.All(t => Visit(t, data));
        }

        /// <summary>
        ///  This method visits FNodes to find all IFCommunication using statements.
        /// </summary>
        /// <param name="fNode">
        /// The FNode to visit.
        /// </param>
        /// <param name="data">
        /// The set of IFCommunications that are used in ack_rei write statements.
        /// </param>
        /// <returns>
        /// <c>false</c> in case the whole translation should be stopped; otherwise <c>true</c>
        /// </returns>
        public bool Visit(IFNode fNode, HashSet<IFCommunication> data)
        {
            if (fNode == null)
            {
                throw new ArgumentNullException("fNode");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Only nodes that refer to a fail-safe data operand are candidates; every other node
            // is passed over and still returns true.
            if (fNode.HasIdent && 
                fNode.Ident.IsAnyKindContaining(IdentKind.DataOperand) && 
                fNode.Ident.IsFailSafe)
            {
                // Pure reads are ignored. A communication counts as reintegrated only when the
                // access kind is Write or ReadWrite.
                if (IsWriteOrReadWriteAccess(fNode.XRefLocation.AccessKind))
                {
                    // Only data blocks whose extension group is BlockGroup.FBasisguete are
                    // considered. Their extension is then read as a communication cover instance
                    // to find the owning communication.
                    IFDataBlock ident = fNode.Ident.DataBlockBase as IFDataBlock;
                    if (ident != null && 
                        ident.FBlockExtension.Group == BlockGroup.FBasisguete)
                    {
                        // The access must be a global access to the ACK_REI member; accesses to
                        // other members of the same instance do not count.
                        IGlobalAccessWrapper globalAccessWrapper = fNode.Ident as IGlobalAccessWrapper;
                        if (globalAccessWrapper != null && 
                            globalAccessWrapper.MemberName == AckReiMemberName)
                        {
                            // A set ignores duplicates, so several ACK_REI writes for the same
                            // communication add it only once.
                            data.Add(ident.GetFBlockExtension<ICommunicationCoverInstance>().FCommunication);
                        }
                    }
                }
            }
            // Always true, so the traversal never ends early.
            return true;
        }

        private bool IsWriteOrReadWriteAccess(CrossRefAccessKind accessKind)
        {
            return accessKind == CrossRefAccessKind.Write || accessKind == CrossRefAccessKind.ReadWrite;
        }

        private HashSet<IFCommunication> GetCommunicationsWithReIntegration(ISemanticContext context)
        {
            HashSet<IFCommunication> communicationsWithReIntegration = new HashSet<IFCommunication>();
            // Every code block of every plain tree accepts this visitor, and all of them fill the
            // same set.
            context.PlainTrees.SelectMany(t => t.GetAllCodeBlocks()).ForEach(p => p.Accept(this, communicationsWithReIntegration));
            return communicationsWithReIntegration;
        }
        #endregion

        private IEnumerable<IFCommunication> GetUsedCommunications(ISemanticContext context)
        {
            // Distinct drops repeats when several plain trees list the same communication, so the
            // later checks report it once.
            return context.PlainTrees.SelectMany(t => t.UsedFCommunications).Distinct(); 
        }

        private static void CheckIfReceiverFCommunicationUsesReintegration(
            ISemanticContext context,
            IEnumerable<IFCommunication> usedFCommunications,
            HashSet<IFCommunication> communicationsWithReIntegration,
            List<IFeedbackEntry> result)
        {
            // Except removes the communications that have ACK_REI written, and the Where keeps
            // only receivers. For example, if the used set is {A down, B down, C up} and the
            // reintegrated set is {A}, the check reports an error for B only.
            foreach (IFCommunication fCommunication in usedFCommunications.Except(communicationsWithReIntegration).Where(t => t.Direction == Direction.Down))
            {
                IFeedbackEntry fEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                                 MessageClass.Error,
                                                                                 FeedbackMessage.FCommunicationWithoutReintegration,
                                                                                 fCommunication,
                                                                                 FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fCommunication),
                                                                                 new object[] { fCommunication.CommunicationName });
                result.Add(fEntry);
            }
        }

        private static void CheckIfFCommunicationIsUsedInSafetyProgram(
            ISemanticContext context,
            IEnumerable<IFCommunication> usedFCommunications, List<IFeedbackEntry> result)
        {
            // Acts as a set difference, so each CPU communication missing from the used list
            // yields one error.
            foreach (IFCommunication fCommunication in context.CurrentCpu.FCommunications.Except(usedFCommunications))
            {
                IFeedbackEntry fEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                                 MessageClass.Error,
                                                                                 FeedbackMessage.FCommunicationNotUsed,
                                                                                 fCommunication,
                                                                                 FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fCommunication),
                                                                                 new object[] { fCommunication.CommunicationName });
                result.Add(fEntry);
            }
        }

        private void CheckIfFCommunicationIsUsedInMultipleRuntimegroups(ISemanticContext context, List<IFeedbackEntry> result)
        {
            // For each tree, the set of communications used by all other trees is rebuilt. A
            // communication shared by two trees therefore gets a warning from each of them, which
            // gives two entries; one shared by three trees gives three.
            foreach (IPlainTree plainTree in context.PlainTrees)
            {
                HashSet<IFCommunication> otherFCommunications = new HashSet<IFCommunication>(
                    context.PlainTrees.Except(new[] { plainTree }).SelectMany(t => t.UsedFCommunications));
                foreach (IFCommunication fCommunication in plainTree.UsedFCommunications)
                {
                    if (otherFCommunications.Contains(fCommunication))
                    {
                        IFeedbackEntry fEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                                         MessageClass.Warning,
                                                                                         FeedbackMessage.FCommunicationUsedMultipleRuntimegroups,
                                                                                         fCommunication,
                                                                                         FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fCommunication),
                                                                                         new object[] { fCommunication.CommunicationName });
                        result.Add(fEntry);
                    }
                }
            }
        }
    }
}
