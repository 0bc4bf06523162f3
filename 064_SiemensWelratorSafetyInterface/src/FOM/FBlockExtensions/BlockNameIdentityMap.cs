/*
 * Holds a static lookup from block name to the full block identity (role, origin, group and
 * version), filled once from a fixed table when the class is first used. GetIdentity reads it and
 * fails for names that are not in it, and AddIdentity can extend it later. The FBlockIdentity
 * constructor that takes only a block name relies on this lookup. The table itself is built with
 * the explicit constructors, so filling it never calls back into the lookup.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    internal static class BlockNameIdentityMap
    {
        /// <summary>
        /// Keyed by BlockName, so each name maps to exactly one identity, and a second identity for
        /// the same name cannot be stored.
        /// </summary>
        private static readonly Dictionary<BlockName, FBlockIdentity> s_Identities;

        /// <summary>
        /// Uses TryGetValue to turn a missing key into an ArgumentException that names the block,
        /// instead of the KeyNotFoundException the indexer would raise. BlockName.Undefined is in
        /// the table, so it resolves to the all-Undefined identity rather than throwing.
        /// </summary>
        public static FBlockIdentity GetIdentity(BlockName blockName)
        {
            FBlockIdentity blockIdentity;
            // A name that was never added takes this branch, whether it was left out of the table
            // or never passed to AddIdentity.
            if (!s_Identities.TryGetValue(blockName, out blockIdentity))
            {
                throw new ArgumentException($"BlockName {blockName} has no associated identity!");
            }
            return blockIdentity;
        }

        /// <summary>
        /// Runs once, before the first access to any member. It creates the dictionary before
        /// filling it, because AddIdentity writes into s_Identities and would fail on a null field.
        /// If filling throws, for example on a duplicate name, the type cannot be initialized and
        /// later uses of the class fail as well.
        /// </summary>
        static BlockNameIdentityMap()
        {
            s_Identities = new Dictionary<BlockName, FBlockIdentity>();
            InitializeIdentityDictionary();
        }

        /// <summary>
        /// Keys the entry by the identity's own BlockName. Dictionary.Add throws ArgumentException
        /// if that name is already present, so no identity, including any from the initial table,
        /// can be replaced this way. Entries added here are seen by every later GetIdentity call
        /// and by the name-only FBlockIdentity constructor.
        /// </summary>
        public static void AddIdentity(FBlockIdentity identity)
        {
            s_Identities.Add(identity.BlockName, identity);
        }

        /// <summary>
        /// Should be in sorted order to easily see what blocks you are dealing with.
        /// </summary>
        private static void InitializeIdentityDictionary()
        {
            // Each entry uses the four-argument constructor, so every identity in the table has
            // version 1, and all entries except the last have role FrameLogic. Origin User covers
            // FIoDriverInstance, FSendDpIdb, FRcvDpIdb and FComCoverInstance. Origin Library
            // covers FControlBlock, FControl1Block, FControl2Block, FDiagnosticBlock,
            // FIoDriverSchema, FEtLI, FSendDp, FRcvDp and GlobalContextAdaption, and the rest are
            // System. Groups tie related blocks together: for example, FIoDriverSchema,
            // FIoDriverInstance and FIoDriverInstanceShadow are all in IO, and FSendDp, FRcvDp,
            // FSendDpIdb and FRcvDpIdb are in CommunicationCpu.
            var identities = new List<FBlockIdentity>
                {
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FSystemInfoDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FMetaInfoDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FPreprocessingBlock),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FPostprocessingBlock),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.IO,
                        blockName: BlockName.FIoCodedSignalDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.IO,
                        blockName: BlockName.FDiagnosticBlock),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FDataCacheDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FControlBlock),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FControl1Block),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FControl2Block),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FControl1IDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FControl2IDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.CommunicationRtg,
                        blockName: BlockName.FRtgCommunicationBlock),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.IO,
                        blockName: BlockName.FIoDriverSchema),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.User,
                        blockGroup: BlockGroup.IO,
                        blockName: BlockName.FIoDriverInstance),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.IO,
                        blockName: BlockName.FIoDriverInstanceShadow),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FEtLIIDb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.FEtLI),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.User,
                        blockGroup: BlockGroup.CommunicationCpu,
                        blockName: BlockName.FSendDpIdb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.User,
                        blockGroup: BlockGroup.CommunicationCpu,
                        blockName: BlockName.FRcvDpIdb),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.CommunicationCpu,
                        blockName: BlockName.FSendDp),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.CommunicationCpu,
                        blockName: BlockName.FRcvDp),

                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.GlobalFProgramContext,
                        blockName: BlockName.GlobalCorrectionDb),

                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.Library,
                        blockGroup: BlockGroup.GlobalFProgramContext,
                        blockName: BlockName.GlobalContextAdaption),

                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.User,
                        blockGroup: BlockGroup.CommunicationCover,
                        blockName: BlockName.FComCoverInstance),
                    new FBlockIdentity(
                        blockRole: BlockMainRole.FrameLogic,
                        blockOrigin: BlockOrigin.System,
                        blockGroup: BlockGroup.CommunicationCover,
                        blockName: BlockName.FComCoverSchema),
                    // This is staying in the list and needs to be at the end not to inappropriately influence or own tests
                    new FBlockIdentity(
                        blockRole: BlockMainRole.Undefined,
                        blockOrigin: BlockOrigin.Undefined,
                        blockGroup: BlockGroup.Undefined,
                        blockName: BlockName.Undefined)
                }.AsReadOnly();

            // Adds entries in list order through AddIdentity, so the table gets the same duplicate
            // check as later additions. The order has no effect on lookups, because the dictionary
            // is keyed by name.
            foreach (var identity in identities)
            {
                AddIdentity(identity);
            }
        }

    }
}
