using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Singleton class for database of compile interfaces.
    /// </summary>
    internal class CompileInterfaceDatabase : ICompileInterfaceDatabase
    {
        #region Fields

        /// <summary>
        /// map to return edit compile interface for a block
        /// </summary>
        private readonly Dictionary<IOfflineBlockBase, IBlockCompileInterfaceMemberCreatorInternal> m_BlockCompileInterfaceMap;
        /// <summary>
        /// DataMemberResolver for blocks
        /// </summary>
        private readonly IDataMemberResolver m_DataMemberResolver;
        /// <summary>
        /// Used to compare members in cooperation with the member model of the block
        /// </summary>
        private readonly IMemberComparerContainer m_MemberComparerContainer;
        #endregion Fields

        #region Init

        /// <summary>
        /// Initialization of singleton class.
        /// </summary>
        /// <param name="dataMemberResolver">data member resolver.</param>
        /// <param name="memberComparerContainer">member comparer container.</param>
        internal CompileInterfaceDatabase(IDataMemberResolver dataMemberResolver, IMemberComparerContainer memberComparerContainer)
        {
            // Both dependencies are handed to every creator built later, so they are checked once
            // here.
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            m_MemberComparerContainer = memberComparerContainer ?? throw new ArgumentNullException(nameof(memberComparerContainer));
            // At most one creator per block; keys use the block's own equality.
            m_BlockCompileInterfaceMap = new Dictionary<IOfflineBlockBase, IBlockCompileInterfaceMemberCreatorInternal>();
        }

        #endregion Init

        #region ICompileInterfaceDatabase

        /// <summary>
        /// Gets MemberCreator for a block.
        /// </summary>
        /// <param name="block">block, not null</param>
        /// <param name="updateData">update data instance.</param>
        /// <returns>ready to use MemberCreator.</returns>
        public ICompileInterfaceMemberCreatorInternal GetMemberCreator(IOfflineBlockBase block, ICompileInterfaceUpdateNumberData updateData)
        {
            return GetOrCreateBlockInterfaceDatabaseEdit(block, updateData);
        }

        #endregion ICompileInterfaceDatabase

        /// <summary>
        /// Gets the member comparer.
        /// </summary>
        private ICompileInterfaceMemberComparer Comparer => m_MemberComparerContainer.Comparer;

        /// <summary>
        /// Helper that gets IBlockCompileInterfaceMemberCreatorInternal for edit. Create it, if not yet created.
        /// </summary>
        /// <param name="block">relevant block.</param>
        /// <param name="updateData">update data instance.</param>
        /// <returns></returns>
        private ICompileInterfaceMemberCreatorInternal GetOrCreateBlockInterfaceDatabaseEdit(IOfflineBlockBase block, ICompileInterfaceUpdateNumberData updateData)
        {
            IBlockCompileInterfaceMemberCreatorInternal blockCompileInterfaceMemberCreator;
            
            // Later calls for the same block return the cached creator and ignore the updateData
            // passed in.
            if (!m_BlockCompileInterfaceMap.TryGetValue(block, out blockCompileInterfaceMemberCreator))
            {
                blockCompileInterfaceMemberCreator = CreateInterfaceDatabaseItem(block, updateData);
                // Subscribing before the creator is stored lets the map entry be removed as soon
                // as the creator is disposed.
                blockCompileInterfaceMemberCreator.Disposed += MemberCreatorDisposed;

                m_BlockCompileInterfaceMap.Add(block, blockCompileInterfaceMemberCreator);
            }

            return blockCompileInterfaceMemberCreator;
        }

        /// <summary>
        /// Handles that a member creator has been disposed. This member creator will be removed from map.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event args.</param>
        private void MemberCreatorDisposed(object sender, EventArgs eventArgs)
        {
            // Only creators made by this class are subscribed, so the cast matches every sender.
            IBlockCompileInterfaceMemberCreatorInternal blockCompileInterfaceMemberCreator = (IBlockCompileInterfaceMemberCreatorInternal)sender;
            // Unsubscribing first keeps a second Disposed event from running this handler again.
            blockCompileInterfaceMemberCreator.Disposed -= MemberCreatorDisposed;

            // The out argument overwrites the local with the mapped creator for the same block;
            // removal is by block key either way.
            if (m_BlockCompileInterfaceMap.TryGetValue(blockCompileInterfaceMemberCreator.Block, out blockCompileInterfaceMemberCreator))
            {
                m_BlockCompileInterfaceMap.Remove(blockCompileInterfaceMemberCreator.Block);
            }
        }

        /// <summary>
        /// Creates a related compile interface member creator for a block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="updateData">update data instance.</param>
        /// <returns>related compile interface member creator for the block.</returns>
        private IBlockCompileInterfaceMemberCreatorInternal CreateInterfaceDatabaseItem(IOfflineBlockBase block, ICompileInterfaceUpdateNumberData updateData)
        {
            IFBlock fBlock = block as IFBlock;
            IFBlockExtension fBlockExtension = fBlock?.FBlockExtension;

            // Any one of these conditions makes the block's interface editable; every other block
            // gets a disabled, read-only creator.
            if (IsCoverSchema(fBlockExtension)
                || (fBlock != null && fBlock.IsFob)
                || (IsFobSplit(fBlockExtension) 
                || IsSystemInfoDB(fBlockExtension) 
                || IsCodedBlock(fBlockExtension) 
                || IsStandardCodeBlock(block) 
                || IsInGlobalCorrectionGroup(fBlockExtension)))
            {
                // is Instance DB(s) of OBs in F-System are included in Global Correction Group.
                if (!(fBlock is IFInstanceDataBlock))
                    return new BlockEnableCompileInterfaceMemberCreator(block, Comparer, m_DataMemberResolver, updateData);
            }

            return new DisabledCompileInterfaceMemberCreator(block, m_DataMemberResolver);
        }

        private bool IsInGlobalCorrectionGroup(IFBlockExtension blockExtension) => blockExtension != null && blockExtension.Group == BlockGroup.GlobalCorrection;
        private bool IsSystemInfoDB(IFBlockExtension blockExtension) => blockExtension != null && blockExtension.BlockName == BlockName.FSystemInfoDb;

        /// <summary>
        /// A standard block counts only when it is also a code block, so standard data blocks are
        /// disabled.
        /// </summary>
        private bool IsStandardCodeBlock(IOfflineBlockBase block) => block is IStandardBlock && block is ICodeBlockBase;

        private bool IsFobSplit(IFBlockExtension blockExtension) => blockExtension != null && blockExtension.Group == BlockGroup.FobSplit;

        private bool IsCoverSchema(IFBlockExtension blockExtension)
        {
            if (blockExtension != null)
            {
                // A DC data block is editable only when it comes from an external user.
                if (blockExtension.BlockName == BlockName.DcDatablock && blockExtension.Origin == BlockOrigin.ExternalUser)
                {
                    return true;
                }
                else if (blockExtension.BlockName == BlockName.SField)
                {
                    return true;
                }
                else if (blockExtension.BlockName == BlockName.SCoverTestState ||
                    blockExtension.BlockName == BlockName.SEvalCoverTestState ||
                    blockExtension.BlockName == BlockName.SAssignCoverTestState ||
                    blockExtension.BlockName == BlockName.SGossipCoverTestState)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsCodedBlock(IFBlockExtension blockExtension)
        {
            // Coded blocks are editable only when both the role is Coded and the origin is an
            // external user.
            return blockExtension != null 
                   && blockExtension.Role == BlockMainRole.Coded 
                   && blockExtension.Origin == BlockOrigin.ExternalUser;
        }

        #region IDisposable

        /// <summary>
        /// Disposes the owned resources that aren't managed directly by the CLR.
        /// </summary>
        public void Dispose()
        {
            // Only the comparer container is disposed here; cached creators stay in the map and
            // are not disposed by this call.
            m_MemberComparerContainer.Dispose();
        }

        #endregion IDisposable
    }
}
