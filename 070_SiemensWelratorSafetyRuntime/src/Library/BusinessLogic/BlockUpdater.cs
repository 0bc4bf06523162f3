/*
 * Wraps a common block together with the IBlock extracted from it, so callers can set the block
 * number, recalculate checksums and suspend change tracking. The lockout records the block's
 * change state and locks out timestamp changes when it is created. On dispose it restores the
 * recorded change state if it differs, then releases the timestamp lock, so edits made inside a
 * using scope leave both unchanged.
 */
using System;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class BlockUpdater : IBlockUpdater
  {
    private readonly IBlock m_IecplBlock;
    ICommonBlockBase m_CommonBlock;

    internal BlockUpdater(ICommonBlockBase block)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      m_CommonBlock = block;
      // The encapsulated block is extracted once here and shared by every lockout this updater
      // creates.
      m_IecplBlock = block.ExtractEncapsulatedBlock<IBlock>();
    }

    public IDisposable LockoutTimestampAndCompileStateChanges()
    {
      return new BlockLockout(m_IecplBlock);
    }

    private class BlockLockout : IDisposable
    {
      private bool m_Disposed;
      private readonly ChangeState m_CompileState;
      private readonly IBlock m_Block;
      private IDisposable m_TimeStampLockout;

      public BlockLockout(IBlock block)
      {
        m_Block = block;
        m_CompileState = block.CurrentChangeState;
        m_TimeStampLockout = block.TimeStamps.LockoutChanges();
      }

      public void Dispose()
      {
        // The flag is set before any work, so a second Dispose does nothing even if the first one
        // threw.
        if (!m_Disposed)
        {
          m_Disposed = true;
          // The finally makes sure the timestamp lock is released even when restoring the change
          // state throws.
          try
          {
            if (m_Block.CurrentChangeState != m_CompileState)
            {
              m_Block.CurrentChangeState = m_CompileState;
            }
          }
          finally
          {
            m_TimeStampLockout.Dispose();
            m_TimeStampLockout = null;
          }
        }
      }
    }

    public void SetBlockNumber(int number)
    {
      m_CommonBlock.BlockNumber = number;
    }

    public void UpdateLoadableBinary()
    {
      var cl = m_IecplBlock.LoadableBinary as IClassicLoadableBinary;
      // Blocks with no loadable binary of this type are skipped; only classic loadable
      // binaries are recalculated.
      if (cl != null)
      {
        cl.RecalculateChecksum(true);
      }
    }
  }
}
