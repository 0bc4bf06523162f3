using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.Basics.Browsing;
using System;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
    /// <summary>
    /// Resolver for the plctype coreobject.
    /// </summary>
    internal class PlcTypeStrongCommonObjectIdResolver : IStrongCommonObjectIdResolver
    {
        /// <summary>
        /// Creates the ICommonObjectId identified object from the given parent.
        /// </summary>
        object IStrongCommonObjectIdResolver.Resolve(ICommonObjectIdReader reader, object parent)
        {
            IServiceProvider parentServiceProvider = parent as IServiceProvider;
            if (parentServiceProvider == null)
            {
                throw new ArgumentException("Parent has to implement IServiceProvider", "parent");
            }

            // A parent that is a service provider but not an IBrowsable gives null here, which the
            // wrapper constructor rejects with ArgumentNullException.
            return new PlcStructWrapper(parent as IBrowsable);
        }
    }
}
