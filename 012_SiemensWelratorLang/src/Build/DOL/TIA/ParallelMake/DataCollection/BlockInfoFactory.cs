namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection
{
    using System;

    using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Factory class for creating instances of IBlockInfo. The creator of the instances decides
    /// which concrete implementation and which dependencies are being used.
    /// </summary>
    internal class BlockInfoFactory : IBlockInfoFactory
    {
        private readonly ICompileEntityFactory m_CompileEntityFactory;

        /// <summary>
        /// The compile entity factory must be non-null; each block gets its own compile entity from
        /// it.
        /// </summary>
        public BlockInfoFactory(ICompileEntityFactory compileEntityFactory)
        {
            m_CompileEntityFactory = compileEntityFactory ?? throw new ArgumentNullException("compileEntityFactory");
        }

        /// <summary>
        /// Every block info shares the single CoreObjectAccess instance for its build state calls.
        /// </summary>
        public IBlockInfo CreateBlockInfo(IIECPLObject iecplObject)
        {
            return new BlockInfo(iecplObject, m_CompileEntityFactory.CreateCompileEntity(iecplObject), CoreObjectAccess.Instance);
        }
    }
}
