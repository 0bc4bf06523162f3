namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    using System;
    using Automation.ObjectFrame;
    using Interface;
    using Interface.FOM.FBlockExtensions;

    /// <summary>
    /// Basic implementation for a block identity storage location
    /// </summary>
    internal abstract class StorageLocationBase : IFBlockIdentityStorageLocation
    {
        /// <summary>
        /// These two identities differ only in group, Downlink against Uplink; they are the one
        /// pair allowed to replace each other.
        /// </summary>
        private readonly FBlockIdentity m_PlainRtgComDbId = new FBlockIdentity(BlockMainRole.Plain, BlockOrigin.Global, BlockGroup.Downlink);
        private readonly FBlockIdentity m_PlainSourceDbId = new FBlockIdentity(BlockMainRole.Plain, BlockOrigin.Global, BlockGroup.Uplink);

        /// <inheritdoc />
        public abstract FBlockIdentity GetIdentity(ICoreObject coreObject);

        /// <inheritdoc />
        public abstract void SetIdentity(ICoreObject coreObject, FBlockIdentity fBlockIdentity);

        /// <summary>
        /// Equality is defined by FBlockIdentity.Equals, not reference identity.
        /// </summary>
        private bool CompareIdentities(FBlockIdentity idA, FBlockIdentity idB)
        {
            return idA.Equals(idB);
        }

        /// <summary>
        /// Validates the equal identities.
        /// </summary>
        /// <param name="idA">The id a.</param>
        /// <param name="idB">The id b.</param>
        protected void VaildateEqualIdentities(FBlockIdentity idA, FBlockIdentity idB)
        {
            if (idA == null)
            {
                throw new ArgumentNullException("idA");
            }

            if (idB == null)
            {
                throw new ArgumentNullException("idB");
            }

            // Unlike IsChangeOfIdentityNecessary there is no exception list: any difference
            // throws.
            if (!this.CompareIdentities(idA, idB))
            {
                throw new FailsafeException(string.Format("The old identity {0} is incompatible with {1}", idA, idB));
            }
        }

        /// <summary>
        /// Checks whether the new identity is compatible to existing identity
        /// </summary>
        /// <param name="oldId">the id currently in the system</param>
        /// <param name="newId">the id to be saved</param>
        /// <returns>Returns whether the new identity is compatible to existing identity</returns>
        protected bool IsChangeOfIdentityNecessary(FBlockIdentity oldId, FBlockIdentity newId)
        {
            if (oldId == null)
            {
                throw new ArgumentNullException("oldId");
            }

            if (newId == null)
            {
                throw new ArgumentNullException("newId");
            }

            if (!this.CompareIdentities(oldId, newId))
            {
                // due to bug we have to allow converting PlainRtgCom and PlainSoureDB from and to Pro
                if (this.CompareIdentities(oldId, this.m_PlainRtgComDbId) && this.CompareIdentities(newId, this.m_PlainSourceDbId))
                {
                    // Known error in 190, resolution are pdb's with blocks containing outdated identification flags
                    return true;
                }

                if (this.CompareIdentities(oldId, this.m_PlainSourceDbId) && this.CompareIdentities(newId, this.m_PlainRtgComDbId))
                {
                    // problem with PG when changing block types of sending and receiving PB
                    return true;
                }

                throw new InvalidOperationException(string.Format("Can't change identity from {0} to {1}.", oldId, newId));
            }

            return false;
        }
    }
}
