/*
 * Keeps one BlockModificationChangeRegistration per code block, keyed by the block that each plain
 * source block encapsulates. Register creates the registration and hooks the block's BlockDeleted
 * event, and UnRegister unhooks it and disposes the registration. A deletion event from any hooked
 * block unregisters every block whose core object is deleting or deleted. Dispose unregisters all
 * remaining blocks, and from then on Register and UnRegister throw ObjectDisposedException.
 */
namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;

    internal class BlockChangeListener : IBlockChangeListener, IDisposable
    {
        private readonly INotificationService m_NotificationService;

        /// <summary>
        /// Keyed with the default equality of ICodeBlock, so a block can hold at most one
        /// registration at a time.
        /// </summary>
        private readonly IDictionary<ICodeBlock, IBlockModificationChangeRegistration> m_RegisteredCodeBlocks
            = new Dictionary<ICodeBlock, IBlockModificationChangeRegistration>();

        private bool m_Disposed;

        /// <summary>
        /// Read at each Register call and passed to the new registration, so assigning it later
        /// leaves existing registrations with the value they were given.
        /// </summary>
        public IUserKnowHowProtectionStorageService Service { get; set; }

        public BlockChangeListener(INotificationService notificationService)
        {
            if (notificationService == null)
            {
                throw new ArgumentNullException(nameof(notificationService));
            }

            m_NotificationService = notificationService;
        }

        public void Register(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null)
            {
                throw new ArgumentNullException(nameof(plainSourceBlock));
            }

            this.CheckForDisposed();

            this.Register(this.GetCodeBlock(plainSourceBlock), plainSourceBlock);
        }

        public void UnRegister(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null)
            {
                throw new ArgumentNullException(nameof(plainSourceBlock));
            }

            this.CheckForDisposed();

            this.UnRegister(this.GetCodeBlock(plainSourceBlock));
        }

        public IEnumerable<ICodeBlock> RegisteredBlocks => m_RegisteredCodeBlocks.Keys;

        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }

            // ToList copies the keys first because UnRegister removes entries, and changing a
            // Dictionary while enumerating its keys throws InvalidOperationException.
            foreach (ICodeBlock block in m_RegisteredCodeBlocks.Keys.ToList())
            {
                this.UnRegister(block);
            }

            m_RegisteredCodeBlocks.Clear();
            m_Disposed = true;
        }

        private void Register(ICodeBlock codeBlock, IFPlainSourceBlock plainSourceBlock)
        {
            // The delete handler is attached after Add, so a duplicate key throws before a
            // second handler is attached to the block, and the new registration is disposed.
            IBlockModificationChangeRegistration registration =
                new BlockModificationChangeRegistration(codeBlock, plainSourceBlock, m_NotificationService, Service);
            try
            {
                m_RegisteredCodeBlocks.Add(codeBlock, registration);
            }
            catch (ArgumentException)
            {
                registration.Dispose();
                throw;
            }

            // Every registered block gets the same handler method, so a deletion event from any
            // one of them triggers the full scan in CodeBlockBlockDeleted.
            codeBlock.BlockDeleted += this.CodeBlockBlockDeleted;
        }

        private void UnRegister(ICodeBlock codeBlock)
        {
            // Detaching comes first and is unconditional; for a block that was never registered
            // the -= has no effect, and TryGetValue and Remove find no entry.
            codeBlock.BlockDeleted -= this.CodeBlockBlockDeleted;

            if (m_RegisteredCodeBlocks.TryGetValue(codeBlock, out IBlockModificationChangeRegistration registration))
            {
                registration.Dispose();
            }

            m_RegisteredCodeBlocks.Remove(codeBlock);
        }

        /// <summary>
        /// The event passes no sender, so the handler cannot tell which block fired and checks the
        /// core object state of every registered block instead; ToList is needed because UnRegister
        /// changes the dictionary during the loop.
        /// </summary>
        private void CodeBlockBlockDeleted()
        {
            foreach (ICodeBlock removable in m_RegisteredCodeBlocks.Keys
                .Where(t => t.CoreObject.IsDeleting || t.CoreObject.IsDeleted).ToList())
            {
                this.UnRegister(removable);
                m_RegisteredCodeBlocks.Remove(removable);
            }
        }

        private ICodeBlock GetCodeBlock(IFPlainSourceBlock plainSourceBlock)
        {
            return plainSourceBlock.Block.ExtractEncapsulatedBlock<ICodeBlock>();
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("BlockChangeListener");
            }
        }
    }
}
