/*
 * Member creator that CompileInterfaceDatabase picks for blocks outside its enabled cases,
 * including F instance data blocks. Its root is a view over the block's data members whatever the
 * edit mode. Removing unused variables does nothing, and GetOrCreate throws, so no member can be
 * added through it.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Disabled compile interface member creator, where the compile interface is empty.
    /// </summary>
    internal class DisabledCompileInterfaceMemberCreator : CompileInterfaceMemberCreatorBase, IBlockCompileInterfaceMemberCreatorInternal
    {
        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="block">block.</param>
        /// <param name="dataMemberResolver">data member resolver.</param>
        public DisabledCompileInterfaceMemberCreator(IOfflineBlockBase block, IDataMemberResolver dataMemberResolver)
            : base(block.BlockInterface, dataMemberResolver)
        {
            // Block is assigned before Init, because Init calls CreateRoot and CreateRoot reads
            // Block.
            Block = block;
            Init();
        }

        #region CompileInterfaceMemberCreatorBase

        /// <summary>
        /// Both the sections and the updateDependencies flag are ignored.
        /// </summary>
        public override void RemoveUnusedVariables(System.Collections.Generic.IEnumerable<Section> sectionsToSearch, bool updateDependencies = true)
        {
            // Do nothing here (E.g. for OBs in F-System)
        }
        #endregion CompileInterfaceMemberCreatorBase

        #region ICompileInterfaceMemberCreator

        /// <summary>
        /// editMode is ignored, so BeginEdit and EndEdit still switch EditMode and rebuild the
        /// root, but it is always the same kind of view root.
        /// </summary>
        protected override ICompileInterfaceMemberRoot CreateRoot(CompileInterfaceEditMode editMode)
        {
            return new DataMemberViewInterfaceMemberRoot(DataMemberResolver, Block);
        }

        public override ICompileInterfaceMember GetOrCreate(IVariableDefinition variableDefinition)
        {
            // The message names the block so the caller can see which block rejected the request.
            throw new InvalidOperationException("It is not allowed to create data members at block " + Block.Name + ".");
        }

        #endregion ICompileInterfaceMemberCreator

        #region IBlockCompileInterfaceMemberCreatorInternal

        /// <summary>
        /// Gets the block.
        /// </summary>
        public IOfflineBlockBase Block
        {
            get;
        }
        #endregion IBlockCompileInterfaceMemberCreatorInternal

    }
}
