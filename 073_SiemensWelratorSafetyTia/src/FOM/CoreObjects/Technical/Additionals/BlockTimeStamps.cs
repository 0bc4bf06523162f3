/*
 * Wraps a block's timestamps behind IBlockTimeStamps. Most reads and writes go to the block's
 * TimeStamps, while compile time is written through the loadable binary of the block's core
 * object. The Block property re-resolves the block from the stored core object whenever the held
 * block has lost its core object. Only the interface modification time is cached: it is filled on
 * first read and cleared by the block's InterfaceModifiedChanged event, by its own setter, or when
 * the block is swapped. Dispose unhooks that handler.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal sealed class BlockTimeStamps : IBlockTimeStamps, IDisposable
    {
        #region IDisposable Support

        private void Dispose(bool disposing)
        {
            // Repeated calls return here, so the handler is removed at most once.
            if (m_Disposed)
                return;

            if (disposing)
            {
                // Goes through the Block property, so the handler is removed from the block it was
                // last moved to.
                if (Block != null)
                    Block.InterfaceModifiedChanged -= new TimestampChanged(Block_InterfaceModifiedChanged);
                m_RegisteredOnInterfaceModified = false;
            }
            m_Disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        private DateTime? m_InterfaceModificationTime;
        private bool m_RegisteredOnInterfaceModified;
        private IBlock m_Block;
        private readonly ICoreObject m_CoreObject;
        private bool m_Disposed;
        private IBlock Block
        {
            get
            {
                // Re-resolution happens when m_Block is null, is not a business logic object, or
                // its core object is gone.
                if ((m_Block as IBusinessLogicObject)?.CoreObject == null)
                {
                    IBlock resolved = (m_CoreObject as IBusinessLogicConnector).GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") as IBlock;
                    // If the service returns the same instance, neither the handler nor the cache
                    // changes.
                    if (resolved != m_Block)
                    {
                        // Move the interface handler to the resolved block and drop the cached value.
                        if (m_RegisteredOnInterfaceModified)
                        {
                            // The handler is moved only when it was registered, so a block that
                            // was never read is not subscribed here.
                            if (m_Block != null)
                                m_Block.InterfaceModifiedChanged -= new TimestampChanged(Block_InterfaceModifiedChanged);
                            if (resolved != null)
                                resolved.InterfaceModifiedChanged += new TimestampChanged(Block_InterfaceModifiedChanged);
                        }
                        // A value cached from the old block no longer applies.
                        m_InterfaceModificationTime = null;
                    }
                    m_Block = resolved;
                }

                return m_Block;
            }
        }

        public BlockTimeStamps(IBlock block)
        {
            if (block == null)
                throw new ArgumentNullException("block");

            m_Block = block;
            // The core object is captured once and is the source for every later re-resolution.
            m_CoreObject = (Block as IBusinessLogicObject).CoreObject;

        }

        #region IBlockTimeStamps

        public DateTime CodeModificationTime
        {
            get
            {
                return Block.TimeStamps.CodeModified;
            }
            set
            {
                Block.TimeStamps.Set(TimestampType.CodeModified, value);
            }
        }

        public DateTime CompileTime
        {
            get
            {
                return Block.TimeStamps.CompileTime;
            }
            set
            {
                // Compile time is not set through TimeStamps.Set. It is written on the loadable
                // binary reached from the current block's core object.
                LoadableBinaryAccess.FromLoadableBinaryObjectParent((Block as IBusinessLogicObject).CoreObject).CompileTime = value;
            }
        }

        public DateTime InterfaceModificationTime
        {
            get
            {
                // Resolving once makes the subscription and the read target the same block.
                IBlock block = Block;
                if (m_InterfaceModificationTime == null)
                {
                    // The flag keeps later cache misses from subscribing the handler again.
                    if (!m_RegisteredOnInterfaceModified)
                    {
                        m_RegisteredOnInterfaceModified = true;
                        block.InterfaceModifiedChanged += new TimestampChanged(Block_InterfaceModifiedChanged);
                    }
                    m_InterfaceModificationTime = block.TimeStamps.InterfaceModified;
                }
                // The cast holds because the value was filled above if it was missing.
                return (DateTime)m_InterfaceModificationTime;
            }
            set
            {
                // Clearing first makes the next read reload from the block, even when no change
                // event follows.
                m_InterfaceModificationTime = null;
                Block.TimeStamps.Set(TimestampType.InterfaceModification, value);
            }
        }

        /// <summary>
        /// The argument is ignored, and the handler only invalidates the cache.
        /// </summary>
        private void Block_InterfaceModifiedChanged(ICoreObject coreBlock)
        {
            m_InterfaceModificationTime = null;
        }

        public DateTime LoadRelevantModified
        {
            get
            {
                return Block.TimeStamps.LoadRelevantModified;
            }
            set
            {
                Block.TimeStamps.Set(TimestampType.LoadRelevantModified, value);
            }
        }

        public DateTime Modified
        {
            get
            {
                return Block.TimeStamps.Modified;
            }
            set
            {
                Block.TimeStamps.Set(TimestampType.Modified, value);
            }
        }

        /// <summary>
        /// Passed through to the block resolved at the time of the call.
        /// </summary>
        public IDisposable LockoutChanges()
        {
            return Block.TimeStamps.LockoutChanges();
        }

        #endregion
    }
}
