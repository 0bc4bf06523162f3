using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     Gets the core object with the passed object id.
    /// </summary>
    [PublicUse]
    public interface ICoreObjectLookup
    {
        /// <summary>
        ///     Gets the core object.
        /// </summary>
        /// <param name="id">Id of the object to get.</param>
        /// <returns>
        ///     Core object with the passed object id.
        /// </returns>
        ICoreObject LookupInstance(ObjectId id);

        /// <summary>
        ///     Gets the core object.
        /// </summary>
        /// <param name="id">Id of the object to get.</param>
        /// <param name="loadParams">Params for object loading purpose.</param>
        /// <returns>
        ///     Core object with the passed objectId.
        /// </returns>
        ICoreObject LookupInstance(ObjectId id, ILoadParams loadParams);
    }
}
