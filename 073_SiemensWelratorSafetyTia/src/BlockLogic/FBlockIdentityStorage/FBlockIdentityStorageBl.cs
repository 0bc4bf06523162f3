/*
 * Entry point for reading and writing block identities. Each call on a core object asks the
 * location factory for the storage location matching that object and delegates to it, so
 * persistence details stay in the location. The IFBlock overloads unwrap the encapsulated core
 * object and take the same path. Conversion between identities and bytes goes to the serializer
 * supplied by the same factory. Every public method throws ArgumentNullException for a null
 * argument before doing anything else.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    /// <summary>
    /// This class handles the identity stuff for a specific module only any impelemtation details 
    /// for handling the persistent stuff needs to be implemented behive IFBlockStorageLocation.
    /// Problem is, that we need another language so a oobjectframe location set.
    /// </summary>
    internal class FBlockIdentityStorageBl : IFailsafeBlockIdentityStorage
    {
        private IFBlockIdentityStorageBlFactory FBlockIdentityStorageFactory { get; }

        public FBlockIdentityStorageBl(IFBlockIdentityStorageBlFactory fBlockIdentityStorageFactory)
        {
            if (fBlockIdentityStorageFactory == null)
            {
                throw new ArgumentNullException(nameof(fBlockIdentityStorageFactory));
            }

            FBlockIdentityStorageFactory = fBlockIdentityStorageFactory;
        }

        /// <summary>
        /// Read through the factory on each access. FBlockIdentityStorageBlFactory creates the
        /// location factory once and returns the cached instance afterwards.
        /// </summary>
        private IFBlockIdentityStorageLocationFactory FBlockIdentityStorageLocationFactory =>
            FBlockIdentityStorageFactory.FBlockIdentityStorageLocationFactory;

        public FBlockIdentity GetIdentity(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // The location is resolved for this specific object on every call and is not cached
            // here.
            var location = FBlockIdentityStorageLocationFactory.GetStorageLocation(coreObject);
            return location.GetIdentity(coreObject);
        }

        public void SetIdentity(ICoreObject coreObject, FBlockIdentity fBlockIdentity)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            if (fBlockIdentity == null)
            {
                throw new ArgumentNullException(nameof(fBlockIdentity));
            }

            var location = FBlockIdentityStorageLocationFactory.GetStorageLocation(coreObject);
            // Getting and setting both choose the location through the same call, so an identity
            // is read back from the place where it was written.
            location.SetIdentity(coreObject, fBlockIdentity);
        }

        public FBlockIdentity GetIdentity(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            return GetIdentity(block.ExtractEncapsulatedCoreObject());
        }

        /// <summary>
        /// Converts a FomFailsafeObjectCreationException from the lookup into None; any other
        /// exception still propagates to the caller.
        /// </summary>
        public Option<FBlockIdentity> TryGetIdentity(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            try
            {
                return Option<FBlockIdentity>.Some(GetIdentity(block));
            }
            catch (FomFailsafeObjectCreationException)
            {
                return Option<FBlockIdentity>.None;
            }
        }

        public void SetIdentity(IFBlock block, FBlockIdentity identity)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            SetIdentity(block.ExtractEncapsulatedCoreObject(), identity);
        }

        /// <summary>
        /// Copies the array into a list for the serializer, which throws InvalidOperationException
        /// unless the array holds exactly 20 bytes.
        /// </summary>
        public FBlockIdentity DeserializeIdentity(byte[] persistentIdentity)
        {
            if (persistentIdentity == null)
            {
                throw new ArgumentNullException(nameof(persistentIdentity));
            }

            return FBlockIdentityStorageFactory.FBlockIdentitySerialization.SerializeFromByteStream(persistentIdentity
                .ToList());
        }

        /// <summary>
        /// Returns a new 20-byte array built from the serializer's list.
        /// </summary>
        public byte[] SerializeIdentity(FBlockIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            return FBlockIdentityStorageFactory.FBlockIdentitySerialization.SerializeToByteStream(identity).ToArray();
        }
    }
}
