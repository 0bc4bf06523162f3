/*
 * Holds a central headmodule as an immutable pair of its id and the role carrying its name; both
 * are fixed at construction and exposed read-only.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class CentralHeadmodule : ICentralHeadmodule
    {
        #region Construction

        public CentralHeadmodule(string id, INameRole nameRole)
        {
            // An empty id is rejected as well as a null one, and both cases throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException("id");
            if (null == nameRole) throw new ArgumentNullException("nameRole");
            this.Id = id;
            this.NameRole = nameRole;
        }
        #endregion
        #region Implementation of IBaseDomainObject

        /// <inheritdoc />
        public string Id { get; }
        #endregion

        public INameRole NameRole { get; }
    }
}
