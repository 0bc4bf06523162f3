namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    using System.Collections.Generic;
    using Automation.ObjectFrame;
    using Interface;
    using Interface.FOM.FBlockExtensions;

    /// <summary>
    /// Implementation of a storage location that keeps values only in memory.
    /// Used as a fall back for systems that do not have the storage location implemented yet.
    /// </summary>
    internal class TransientStorageLocation : IFBlockIdentityStorageLocation
    {
        /// <summary>
        /// Entries are keyed by the core object and are never removed, so they live as long as this
        /// location.
        /// </summary>
        private readonly Dictionary<ICoreObject, FBlockIdentity> m_Storage;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransientStorageLocation"/> class.
        /// </summary>
        public TransientStorageLocation()
        {
            this.m_Storage = new Dictionary<ICoreObject, FBlockIdentity>();
        }

        /// <inheritdoc />
        public FBlockIdentity GetIdentity(ICoreObject coreObject)
        {
            // Reading an unknown block stores and returns a default BlockName.None identity, so a
            // later read returns the same instance.
            if (!this.m_Storage.ContainsKey(coreObject))
            {
                this.m_Storage.Add(coreObject, new FBlockIdentity(BlockName.None));
            }

            return this.m_Storage[coreObject];
        }

        /// <inheritdoc />
        public void SetIdentity(ICoreObject coreObject, FBlockIdentity fBlockIdentity)
        {
            // Unlike the other locations, any identity is accepted and overwrites the old one
            // without a check, including null.
            if (!this.m_Storage.ContainsKey(coreObject))
            {
                this.m_Storage.Add(coreObject, fBlockIdentity);
            }

            this.m_Storage[coreObject] = fBlockIdentity;
        }
    }
}
