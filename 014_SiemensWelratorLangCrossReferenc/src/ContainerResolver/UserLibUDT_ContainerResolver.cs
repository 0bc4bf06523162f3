/*
 * Lists the children of a library user data type version object by first switching to its visible
 * part and then asking an injected resolver for that part's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    [BrowsableTypeMapping("Siemens.Simatic.Lang.Model.Libraries.UserTypeDataByCopyVersionObject")]
    internal class UserLibUDT_ContainerResolver : IContainerResolver
    {
        private readonly IContainerResolver m_Resolver;

        public UserLibUDT_ContainerResolver(IContainerResolver containerResolver)
        {
            // A null resolver is rejected at construction, so GetElements never needs to check it.
            this.m_Resolver = containerResolver ?? throw new ArgumentNullException(nameof(containerResolver));
        }

        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            var coreObject = containerBrowsable as ICoreObject;

            if (coreObject == null)
            {
                // A container that is not an ICoreObject, including null, yields an empty sequence
                // instead of an exception.
                return Enumerable.Empty<IBrowsable>();
            }

            // TypeData object instead of Type object.
            var visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromVersionCoreObject(coreObject);


            var browsable = visiblePart?.GetService<IBrowsable>();
            if (browsable == null)
            {
                // Also empty when no visible part is found or it offers no IBrowsable service.
                return Enumerable.Empty<IBrowsable>();
            }

            // Children come from the visible part, not from the version object passed in.
            return this.m_Resolver.GetElements(browsable);
        }
    }
}
