/*
 * Reports errors for global accesses from the current block to members defined in UDT or STRUCT
 * blocks. Check filters the block's global accesses to those members and passes each usage to
 * CheckAllowedDbAccess. That method applies two independent tests. It flags static members of
 * instance data blocks, and it flags data blocks that match none of the exemption predicates,
 * which classify a block by its extension's role, origin, group or name. Entries collect in
 * m_Result, which Check rebuilds and returns on each call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.SemanticCheck.Rules;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Feedback;
using static Siemens.Welrator.Safety.Interface.FeedbackMessage;
using FM = Siemens.Welrator.Safety.Interface.FeedbackMessage;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Check DB access limitations.
    /// </summary>
    class CheckDataAccessLimitations : ISemanticRule
    {
        /// <summary>
        /// Created fresh by every Check call and filled by CheckAllowedDbAccess, so that method is
        /// only valid during a Check run.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Stored so CheckAllowedDbAccess can reach the analyzer's feedback helpers and the current
        /// block.
        /// </summary>
        private ISemanticContext m_Context;

        #region ISemanticRule Members

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Precondition: the accessed block content is resolved from the current block, so a
            // null block is rejected up front.
            if (context.CurrentFBlock == null)
                throw new ArgumentException("context.CurrentFBlock must not be null!");

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            // This uses the same filter as the deep call check: only accesses whose member belongs
            // to a UDT or STRUCT block are considered; all other global accesses pass unchecked
            // here.
            var blockContent = m_Context.GetKopFupContent(m_Context.CurrentFBlock);
            var blockAccesses = from t in blockContent.PlainGlobalAccesses.BlockAccesses where t.AccessedMember.HasBlock
                                                                                        && (t.AccessedMember.Block.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT 
                                                                                        || t.AccessedMember.Block.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.STRUCT)
                                                                                select t;
            foreach (var blockAccess in blockAccesses)
            {
                // Each usage is checked on its own, so a member accessed in three places can
                // produce up to three entries of each kind.
                foreach (var blockUsage in blockAccess.Usages)
                {
                    //check ability to store values into globdal db from inside udt, sfb, .....
                    CheckAllowedDbAccess(blockAccess.AccessedMember, blockUsage);
                }
            }

            return m_Result;
        }

        /// <summary>
        /// The two tests are independent, so a single usage can yield both errors.
        /// </summary>
        void CheckAllowedDbAccess(IFDataMember accessedMember, IBlockUsages blockUsage)
        {
            var definedBlock = accessedMember.Block;

            //access from udt, insert feedback 
            if (accessedMember.Section == Section.Static
                && definedBlock is IFInstanceDataBlock)
            {
                // Reported against the current block and named by the member's fully qualified
                // name.
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                                                                                    Siemens.Automation.CommonServices.MessageClass.Error,
                                                                                    FM.INSTANCE_DB_NOT_ALLOWED_IN_UDT,
                                                                                    m_Context.CurrentFBlock,
                                                                                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                                                                                    m_Context.Analyzer.SemanticCheckHelper.GetFullQualifiedName(accessedMember));
                m_Result.Add(feedbackEntry);
            }

            // access to DB
            var fDataBlock = definedBlock as IFDataBlock;
            // Every exemption predicate first requires HasBlockExtension, so a data block without
            // an extension is never exempted and is always reported. Example: an instance DB from
            // an external library in group IoModuleDriver fails the IoModuleDriver test, which
            // needs an integrated-library origin, fails the communication tests, and is reported
            // unless it is named FrameUty.
            if (fDataBlock != null && 
                            //allowed, if FPlainUserDB
                            !IsFPlainUserDb(fDataBlock) &&

                            //iomodule IDBs are always allowed
                            !IsFIoModuleDriverIdb(fDataBlock) && 

                            //communication db are always allowed
                            !IsCommunicationPlainDb(fDataBlock) && 
                            !IsCommunicationLibraryDb(fDataBlock) && 
                            !IsCommunicationFrameUserDb(fDataBlock) &&
                            !IsCommunicationCoverIdb(fDataBlock) &&
                            !IsOpcCoverIdb(fDataBlock) &&

                            //Ignore if the DB access is related to a "Vorgangsbaustein".
                            !IsUserRelevantFrameBlock(fDataBlock))
            {
                // Only FPLCMAIN-Programms can evtalin normal DB
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Analyzer.SemanticCheckHelper.GetCodeBlockFeedbackSection(m_Context, blockUsage),
                                                                                    Siemens.Automation.CommonServices.MessageClass.Error,
                                                                                    FM.DB_ACCESS_NOT_ALLOWED,
                                                                                    blockUsage.UsedInBlock,
                                                                                    m_Context.Analyzer.SemanticCheckHelper.GetFeedbackEditorDefinition(blockUsage),
                                                                                    definedBlock.BlockName);
                // Unlike the instance DB error, this entry is attributed to the usage's block and
                // names the data block rather than the member.
                m_Result.Add(feedbackEntry);
            }
        }

        /// <summary>
        /// Matches by group and integrated-library origin only, for any role.
        /// </summary>
        bool IsCommunicationCoverIdb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Group == BlockGroup.CommunicationCover
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.IntegratedLibrary;
        }

        /// <summary>
        /// Same shape as the cover test, for the Opc group; the role is not checked.
        /// </summary>
        bool IsOpcCoverIdb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Group == BlockGroup.Opc
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.IntegratedLibrary;
        }

        /// <summary>
        /// Any integrated-library block with the plain role is exempt, whatever its group.
        /// </summary>
        bool IsFPlainUserDb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Role == BlockMainRole.Plain
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.IntegratedLibrary;
        }

        /// <summary>
        /// All three conditions are required: instance role, integrated-library origin and the
        /// IoModuleDriver group.
        /// </summary>
        bool IsFIoModuleDriverIdb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Role == BlockMainRole.Instance
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.IntegratedLibrary
                                                && fDataBlock.FBlockExtension.Group == BlockGroup.IoModuleDriver;
        }

        /// <summary>
        /// Accepts both the current and the legacy communication group.
        /// </summary>
        bool IsCommunicationPlainDb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Role == BlockMainRole.Plain
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.IntegratedLibrary
                                                && (fDataBlock.FBlockExtension.Group == BlockGroup.Communication
                                                || fDataBlock.FBlockExtension.Group == BlockGroup.LegacyCommunication);
        }

        /// <summary>
        /// Differs from IsCommunicationFrameUserDb only in requiring an external-library origin.
        /// </summary>
        bool IsCommunicationLibraryDb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Role == BlockMainRole.Instance
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.ExternalLibrary
                                                && (fDataBlock.FBlockExtension.Group == BlockGroup.Communication
                                                || fDataBlock.FBlockExtension.Group == BlockGroup.LegacyCommunication);
        }

        /// <summary>
        /// Same as IsCommunicationLibraryDb, but for integrated-library instance blocks.
        /// </summary>
        bool IsCommunicationFrameUserDb(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.Role == BlockMainRole.Instance
                                                && fDataBlock.FBlockExtension.Origin == BlockOrigin.IntegratedLibrary
                                                && (fDataBlock.FBlockExtension.Group == BlockGroup.Communication
                                                || fDataBlock.FBlockExtension.Group == BlockGroup.LegacyCommunication);
        }

        /// <summary>
        /// Matches on the extension's block name alone, whatever its role, origin or group.
        /// </summary>
        bool IsUserRelevantFrameBlock(IFDataBlock fDataBlock)
        {
            return fDataBlock.HasBlockExtension && fDataBlock.FBlockExtension.BlockName == BlockName.FrameUty;
        }

        #endregion
    }
}
