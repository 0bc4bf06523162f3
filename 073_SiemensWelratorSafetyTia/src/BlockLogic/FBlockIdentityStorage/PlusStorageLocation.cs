/*
 * Keeps each block's identity as serialized bytes in an attribute of a separate failsafe block
 * info object linked to the block. GetIdentity requires that info object and its attribute to
 * exist already, and it deserializes the attribute. SetIdentity creates the info object if needed.
 * It writes only when nothing is stored yet or when the base class allows the change. It calls
 * GetIdentity only after the attribute is known to be non-null.
 */
using IFBlockInfoExtension = global::Siemens.Welrator.Safety.Model.IFBlockInfoExtension;
using ArrayOfUnsignedBytes = global::Siemens.Welrator.Safety.Model.ArrayOfUnsignedBytes;
namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    using System;
    using System.Linq;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Extensions;
    using FOM.CoreObjects.Technical;
    using Interface;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using Model;

    /// <summary>
    /// Implements the storage location for a PLUS CU that can store the block role
    /// </summary>
    internal class PlusStorageLocation : StorageLocationBase
    {
        private readonly IFBlockIdentitySerialization m_Serialization;
        private readonly IFomTechnicalCoreObjectsBlFactory m_TechnicalCoreObjectsBlFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusStorageLocation"/> class.
        /// </summary>
        /// <param name="blockIdentitySerialization">
        /// Is responsible for serializing and deserializing block identities. Must not be <c>null</c>.
        /// </param>
        /// <param name="technicalCoreObjectsBlFactory">
        /// Gets the FBlockInfo for a block and optionally creates it, if it doesn't exist yet
        /// </param>
        public PlusStorageLocation(IFBlockIdentitySerialization blockIdentitySerialization, IFomTechnicalCoreObjectsBlFactory technicalCoreObjectsBlFactory)
        {
            if (blockIdentitySerialization == null)
            {
                throw new ArgumentNullException("blockIdentitySerialization");
            }

            if (technicalCoreObjectsBlFactory == null)
            {
                throw new ArgumentNullException("technicalCoreObjectsBlFactory");
            }

            this.m_Serialization = blockIdentitySerialization;
            this.m_TechnicalCoreObjectsBlFactory = technicalCoreObjectsBlFactory;
        }

        /// <inheritdoc />
        public override FBlockIdentity GetIdentity(ICoreObject coreObject)
        {
            ICoreObject fBlockInfo;
            // Uses the non-creating lookup, so a block that was never given an identity through
            // SetIdentity throws here instead of getting an empty info object.
            if (!this.m_TechnicalCoreObjectsBlFactory.TryGetFBlockInfo(coreObject, out fBlockInfo))
            {
                throw new FomFailsafeObjectCreationException("Can only get a block identity for blocks that already have an identity. This must have been left out. Block name is: " + GetBlockNameFromCoreAttributes(coreObject) + ". FailsafePlusBlockInfo");
            }
            var attributes = fBlockInfo.GetAttributeSet<IFBlockInfoExtension>();
            var idAttribute = attributes.FBlockIdentity;
            if (idAttribute == null)
            {
                throw new FomFailsafeObjectCreationException("The failsafe block info of " + GetBlockNameFromCoreAttributes(coreObject) + " was found, but its identity is null. Have you disabled Fault Injection or any other devsetting with strong side effects?");
            }

            // Converts the stored byte attribute back into an FBlockIdentity; SetIdentity writes
            // that attribute with SerializeToByteStream.
            return this.m_Serialization.SerializeFromByteStream(idAttribute);
        }

        // only used when an error happens, so no optimization necessary.
        private string GetBlockNameFromCoreAttributes(ICoreObject coreObject)
        {
            var attributes = coreObject.GetCoreAttributes(false);

            // Falls back to "<unsolved>" so the exception message can still be built when no core
            // attributes are returned.
            return attributes == null ? "<unsolved>" : attributes.Name;
        }

        /// <inheritdoc />
        public override void SetIdentity(ICoreObject coreObject, FBlockIdentity fBlockIdentity)
        {
            ICoreObject fBlockInfo;
            // If the info object can be neither found nor created, the method returns without
            // storing anything and without raising an error.
            if (this.m_TechnicalCoreObjectsBlFactory.TryGetOrCreateFBlockInfo(coreObject, out fBlockInfo))
            {
                var extensionOfFBlockInfo = fBlockInfo.GetAttributeSet<IFBlockInfoExtension>();
                // The null test must come first. GetIdentity throws on a null attribute, and the
                // short-circuit skips it on a first write. Otherwise IsChangeOfIdentityNecessary
                // decides: an equal identity returns false, so nothing is written. The
                // Plain/Global Uplink and Downlink swap returns true. Any other difference throws
                // InvalidOperationException.
                if (extensionOfFBlockInfo.FBlockIdentity == null || this.IsChangeOfIdentityNecessary(
                    this.GetIdentity(coreObject),
                    fBlockIdentity))
                {
                    // Example: a stored Plain/Global/Uplink identity with a new
                    // Plain/Global/Downlink passes the check, and the freshly serialized bytes
                    // replace the old attribute value.
                    extensionOfFBlockInfo.FBlockIdentity =
                        new ArrayOfUnsignedBytes(
                            this.m_Serialization.SerializeToByteStream(fBlockIdentity).ToArray());
                }
            }
        }
    }
}
