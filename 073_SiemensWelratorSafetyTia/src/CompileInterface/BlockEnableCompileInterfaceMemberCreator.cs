/*
 * Member creator that CompileInterfaceDatabase uses for blocks whose compile interface may be
 * edited. It builds either a view root or an edit root over the block through the data member
 * resolver. It uses the view root when the block's plain code is know-how protected and locked.
 * After changes, it refreshes the interfaces of a function block's instance data blocks.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Compile interface member creator on which data members and return members can be created and deleted.
    /// Accessible as private member of CompileInterfaceDatabase. Not to be accessed by outside directly.
    /// </summary>
    internal class BlockEnableCompileInterfaceMemberCreator : EnableCompileInterfaceMemberCreatorBase, IBlockCompileInterfaceMemberCreatorInternal
    {
        /// <summary>
        /// Initialization.
        /// </summary>
        public BlockEnableCompileInterfaceMemberCreator(IOfflineBlockBase block,
                                                    ICompileInterfaceMemberComparer comparer,
                                                    IDataMemberResolver dataMemberResolver,
                                                    ICompileInterfaceUpdateNumberData updateData)
            : base(block.BlockInterface, comparer,  dataMemberResolver, updateData)
        {
            // Block must be set before Init, because Init builds the first root through CreateRoot
            // and both root factories below read Block.
            Block = block;
            Init();
        }

        #region ICompileInterfaceMemberCreator
        protected override ICompileInterfaceMemberRoot CreateRootView()
        {
            return new DataMemberViewInterfaceMemberRoot(DataMemberResolver, Block);
        }

        protected override ICompileInterfaceMemberRoot CreateRootEdit()
        {
            // A protected and locked block never gets an edit root; an edit request returns the
            // same view root that CreateRootView builds.
            if (IsUserKnowHowProtectedAndLocked)
            {
                return CreateRootView();
            }

            return new CompileInterfaceMemberRootEdit(DataMemberResolver, Block);
        }

        /// <summary>
        /// Only function blocks have instance data blocks to refresh; every other block returns
        /// without doing anything.
        /// </summary>
        protected override void UpdateDependencies()
        {
            if (!(Block is IFFunctionBlock block))
                return;

            // Each instance data block's interface is updated with the argument false.
            block.InstanceDataBlocks.ForEach(t => t.BlockInterface.UpdateBlockInterface(false));
        }
        #endregion

        #region IBlockCompileInterfaceMemberCreatorInternal
        /// <summary>
        /// Gets the block.
        /// </summary>
        public IOfflineBlockBase Block
        {
            get;
        }
        #endregion

        /// <summary>
        /// Checking UKH protection state of this block.
        /// </summary>
        private bool IsUserKnowHowProtectedAndLocked
        {
            get
            {
                // The chained as casts give null when the block is not an IFBlock or its extension
                // is not an IFCodedBlock, and that case counts as not protected.
                var codedBlock = (Block as IFBlock)?.FBlockExtension as IFCodedBlock;
                // HasPlainBlock is checked before PlainBlock is read, so a coded block without a
                // plain block also counts as not protected.
                return codedBlock != null
                       && codedBlock.HasPlainBlock
                       && codedBlock.PlainBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
            }
        }
    }
}
