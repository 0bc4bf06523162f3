using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.ClientApi
{
    /// <summary>
    /// This info should give information about the origin of the document
    /// </summary>
    [PublicUse]
    public interface IOriginInfo
    {
        /// <summary>
        /// gets an originator id which identifies the change trigger instance
        /// </summary>
        System.Guid OriginatorId { get; }

        /// <summary>
        /// gets a value that indicates if the change is done by the user or by any generator
        /// </summary>
        bool IsUserGenerated { get; }
    }
}
