namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;

    /// <summary>
    /// Represents an entry of the call path.
    /// </summary>
    [PublicUse]
    public struct CallPathEntry
    {
        /// <summary>
        /// Gets or sets the CoreObject of the Block.
        /// </summary>
        /// <value>The CoreObject of the block.</value>
        public ICoreObject CodeBlock { get; set; }

        /// <summary>
        /// Gets or sets the code modification time.
        /// </summary>
        /// <value>The code modification time.</value>
        public DateTime CodeModificationTime { get; set; }

        /// <summary>
        /// Gets or sets the network Id.
        /// </summary>
        /// <value>The network Id.</value>
        public int NetId { get; set; }

        /// <summary>
        /// Gets or sets the UId.
        /// </summary>
        /// <value>The Uid.</value>
        public int UId { get; set; }
    }
}
