using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Storage;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Storage
{
    internal class StorageProtector : IProtector
    {
        #region fields

        private readonly IEnumerable<IStorageProtectionData> m_StoreProtectionDatas;
        private readonly ICodedTree m_CodedTree;
        private readonly Action<IStorageProtectionData, IInstructionBlock> m_StorageAction;
        private readonly bool m_ExecuteForChangedBlocks;

        #endregion fields

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageProtector"/> class.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="storageAction">The storage action.</param>
        /// <param name="storeProtectionDatas">The store protection datas.</param>
        /// <param name="executeForChangedBlocks">Whether the action runs only for blocks that need generation.</param>
        /// <exception cref="System.ArgumentNullException">
        /// codedTree
        /// or
        /// storageAction
        /// or
        /// storeProtectionDatas
        /// </exception>
        public StorageProtector(ICodedTree codedTree, Action<IStorageProtectionData, IInstructionBlock> storageAction, IEnumerable<IStorageProtectionData> storeProtectionDatas, bool executeForChangedBlocks)
        {
            if (codedTree == null)
                throw new ArgumentNullException("codedTree");
            if (storageAction == null)
                throw new ArgumentNullException("storageAction");
            if (storeProtectionDatas == null)
                throw new ArgumentNullException("storeProtectionDatas");

            // The data are copied into a list so a lazy sequence is read only once and later
            // changes to the caller's collection are not seen.
            m_StoreProtectionDatas = storeProtectionDatas.ToList();
            m_CodedTree = codedTree;
            m_StorageAction = storageAction;
            m_ExecuteForChangedBlocks = executeForChangedBlocks;
        }

        #endregion ctor

        #region IProtector

        /// <summary>
        /// Runs the storage action for every store protection data on the blocks of the <see cref="T:Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree" />.
        /// </summary>
        public void Protect()
        {
            // When the flag is false every block of the tree is processed; when it is true only
            // blocks needing generation are processed. Every protection datum runs the action on
            // each chosen block, so the action runs once for each pair of datum and block.
            m_CodedTree.Where(t => !m_ExecuteForChangedBlocks || t.GenerationNeeded)
                       .ForEach(t => m_StoreProtectionDatas.ForEach(x => m_StorageAction(x, t)));
        }

        #endregion IProtector
    }
}
