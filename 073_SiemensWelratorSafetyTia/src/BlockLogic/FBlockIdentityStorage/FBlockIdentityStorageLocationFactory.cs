namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    using System;
    using Automation.ObjectFrame;
    using Common;
    using FOM.CoreObjects.Technical;
    using Interface;
    using Interface.KnowHow;

    /// <summary>
    /// Factory which produces the IFBlockIdentityStorageLocations
    /// </summary>
    internal class FBlockIdentityStorageLocationFactory : IFBlockIdentityStorageLocationFactory
    {
        private readonly IFBlockIdentityStorageLocation m_PlusLocation;
        private readonly IFBlockIdentityStorageLocation m_ClassicLocation;
        private readonly IFBlockIdentityStorageLocation m_TransientLocation;
        private readonly IGlobalCommonFactory m_CommonFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FBlockIdentityStorageLocationFactory"/> class.
        /// </summary>
        /// <param name="blockIdentitySerialization">
        /// Is responsible for serializing and deserializing block identities. Must not be <c>null</c>.
        /// </param>
        /// <param name="identityMap">
        /// Maps block identities. Must not be <c>null</c>.
        /// </param>
        /// <param name="knowHowFactory">
        /// The know how factory. Must not be <c>null</c>.
        /// </param>
        /// <param name="commonFactory">The common factory. Must not be <c>null</c>.</param>
        /// <param name="technicalCoreObjectsBlFactory">
        /// Gets the FBlockInfo for a block and optionally creates it, if it doesn't exist yet
        /// </param>
        public FBlockIdentityStorageLocationFactory(IFBlockIdentitySerialization blockIdentitySerialization, IFBlockTypeIdentityMap identityMap, IFailsafeKnowHowFactory knowHowFactory, IGlobalCommonFactory commonFactory, IFomTechnicalCoreObjectsBlFactory technicalCoreObjectsBlFactory)
        {
            if (blockIdentitySerialization == null)
            {
                throw new ArgumentNullException("blockIdentitySerialization");
            }

            if (identityMap == null)
            {
                throw new ArgumentNullException("identityMap");
            }

            if (knowHowFactory == null)
            {
                throw new ArgumentNullException("knowHowFactory");
            }

            if (commonFactory == null)
            {
                throw new ArgumentNullException("commonFactory");
            }

            if (technicalCoreObjectsBlFactory == null)
            {
                throw new ArgumentNullException("technicalCoreObjectsBlFactory");
            }

            // All three locations are built once and shared across every block this factory
            // serves.
            this.m_PlusLocation = new PlusStorageLocation(blockIdentitySerialization, technicalCoreObjectsBlFactory);
            this.m_ClassicLocation = new ClassicStorageLocation(identityMap, knowHowFactory);
            this.m_TransientLocation = new TransientStorageLocation();
            this.m_CommonFactory = commonFactory;
        }

        /// <inheritdoc />
        public IFBlockIdentityStorageLocation GetStorageLocation(ICoreObject coreObject)
        {
            // The argument is checked before GetTarget is called on it, so a null block fails with
            // a clear argument name.
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            var cpu = this.GetCpuInformation(coreObject);
            // Plus is tested before Classic, so a controller reporting both uses the persisted
            // Plus location.
            if (cpu.IsPlus)
            {
                return this.m_PlusLocation;
            }

            if (cpu.IsClassic)
            {
                return this.m_ClassicLocation;
            }

            // For new block types in the pdb, the controller may have no support at all.
            // In that case, we return the TransientLocation to avoid exceptions.
            // The information is lost on CPU change.
            return this.m_TransientLocation;
        }

        /// <summary>
        /// The controller is determined from the block's target, so blocks under different
        /// controllers can get different locations.
        /// </summary>
        private ITypeInformation GetCpuInformation(ICoreObject block)
        {
            return this.m_CommonFactory.CreateCpuInformation(block.GetTarget());
        }
    }
}
