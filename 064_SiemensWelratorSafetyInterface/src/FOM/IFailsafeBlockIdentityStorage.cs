using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Defines the interface for an object, which is responsible for managing the safety identities of <see cref="IFBlock"/>s.
    /// </summary>
    public interface IFailsafeBlockIdentityStorage
    {
        /// <summary>
        /// Gets the safety identity of an <see cref="IFBlock"/>.
        /// </summary>
        /// <param name="coreObject">The core object, which represents the <see cref="IFBlock"/>.</param>
        /// <returns>The safety identity, which was associated with the received core object.</returns>
        FBlockIdentity GetIdentity(ICoreObject coreObject);

        /// <summary>
        /// Gets the safety identity of an <see cref="IFBlock"/>.
        /// </summary>
        /// <param name="block">The <see cref="IFBlock"/>.</param>
        /// <returns>The safety identity, which was associated with the received <see cref="IFBlock"/>.</returns>
        FBlockIdentity GetIdentity(IFBlock block);

        /// <summary>
        /// Tries to get the safety identity of an <see cref="IFBlock"/>.
        /// </summary>
        /// <param name="block">The block, which represents the <see cref="IFBlock"/>.</param>
        /// <returns>An <see cref="Option{FBlockIdentity}"/> of the identity, which was associated with the received <see cref="IFBlock"/>.</returns>
        Option<FBlockIdentity> TryGetIdentity(IFBlock block);

        /// <summary>
        /// Associates a safety identity with an <see cref="IFBlock"/>.<br/>
        /// We will create a new safety identity for the received <see cref="IFBlock"/>, if no safety identity was associated with the received <see cref="IFBlock"/> yet.
        /// </summary>
        /// <param name="block">The <see cref="IFBlock"/>.</param>
        /// <param name="identity">The safety identity.</param>
        void SetIdentity(IFBlock block, FBlockIdentity identity);

        /// <summary>
        /// Associates a safety identity with an <see cref="ICoreObject"/>, which represents an <see cref="IFBlock"/>.<br/>
        /// We will create a new safety identity for the received core block, if no safety identity was associated with the received core block yet.
        /// </summary>
        /// <param name="block">The core block.</param>
        /// <param name="identity">The safety identity.</param>
        void SetIdentity(ICoreObject block, FBlockIdentity identity);

        /// <summary>Deserializes a safety identity from a byte array.</summary>
        /// <param name="persistentIdentity">The byte array, which is storing the persisted safety identity.</param>
        /// <returns>The <see cref="FBlockIdentity"/> from the received byte array.</returns>
        FBlockIdentity DeserializeIdentity(byte[] persistentIdentity);

        /// <summary>Serializes a safety identity to a byte array.</summary>
        /// <param name="identity">The safety identity, which should be serialized.</param>
        /// <returns>A byte array, which is holding the serialized safety identity.</returns>
        byte[] SerializeIdentity(FBlockIdentity identity);
    }
}
