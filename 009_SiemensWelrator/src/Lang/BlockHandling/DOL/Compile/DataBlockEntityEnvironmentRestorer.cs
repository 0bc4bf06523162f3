using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// TIA implementation of the IEntityEnvironmentRestorer interface for data blocks. Creates the instance supervisions of the data block if necessary.
    /// </summary>
    internal class DataBlockEntityEnvironmentRestorer: IEntityEnvironmentRestorer
    {
        /// <summary>
        /// Resolved once from the first data block's PLC services and then reused for every later
        /// call on this instance.
        /// </summary>
        IBlockCompileSupport m_BlockCompileSupport;
        /// <summary>
        /// Executes necessary work to restore the compile environment for the entity compile. 
        /// </summary>
        /// <param name="compileEntity">The compile entity.</param>
        /// <param name="compileLogger">The compile logger.</param>
        public void Restore(ICompileEntity compileEntity, ICompileLogger compileLogger)
        {
            if (compileEntity == null)
            {
                throw new ArgumentNullException("compileEntity");
            }
            IBlockCompileEntity blockCompileEntity = compileEntity as IBlockCompileEntity;
            // The type test comes before any use of blockCompileEntity, so the cast result below
            // is never null.
            if (!(compileEntity is IBlockCompileEntity))
            {
                throw new ArgumentException("Invalid compile entity type. Expected IBlockCompileEntity.", "compileEntity");
            }
            // Entities whose object is not a data block are rejected rather than skipped.
            IPlusDataBlock iDataBlock = blockCompileEntity.IecplObject as IPlusDataBlock;
            if (iDataBlock == null)
            {
                throw new ArgumentException("Invalid compile entity Iecpl Object type. Expected IPlusDataBlock.", "blockCompileEntity");
            }
            if (iDataBlock != null)
            {
                if (m_BlockCompileSupport == null)
                {
                    // Lazily fetched so that no service lookup happens until a data block is
                    // actually restored.
                    m_BlockCompileSupport = iDataBlock.PLC.Services.Get<IBlockCompileSupport>();
                }
                
                // Runs before the entity is compiled so the supervisions exist when compilation
                // needs them.
                m_BlockCompileSupport.CreateInstanceSupervisionsIfNecessary(iDataBlock);
            }
        }
    }
}
