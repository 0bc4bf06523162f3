/*
 * Supplies a generic browser with the fail-safe online children of a core object. GetChildren
 * checks its arguments, accepts exactly one relation name, reaches the parent as an ICoreObject
 * and, if it is still alive, builds a FailsafeOnlineBrowsableCollection from two resolved
 * services. OnPostAttach registers the provider that GetChildren later resolves. Filter and sorter
 * are not used, and GetAdditionalChildren adds nothing.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Tia.OnlineService;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    class FailsafeOnlineBrowsingExtension : AbstractDlc, IGenericBrowserBrowsingExtension
    {
         #region IGenericBrowserBrowser - Methods
         IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(
              IBrowsable parent,
              string[] relationNames,
              IBrowsingFilter filter,
              IBrowsingSorter sorter,
              BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (relationNames == null)
            {
                throw new ArgumentNullException("relationNames");
            }

            // Since there is no such Relation in FW object model,
            // the only currently supported query is to find children
            // of device, "fail-safe online folder"

            if (relationNames.Length != 1)
            {
                throw new NotSupportedException("Failsafe online extension does not support multiple relations");
            }

            // A parent that is not itself an ICoreObject is asked for one through AccessService,
            // and that lookup may also yield null, which the validity check handles.
            var parentAsICoreObject = parent as ICoreObject ?? parent.AccessService<ICoreObject>();
            if (this.ParentIsValidForBrowsable(parentAsICoreObject))
            {
                return new FailsafeOnlineBrowsableCollection(parentAsICoreObject, this.Resolve<IFailsafeObjectFactory>(), Resolve<IOmsPlusNonVerifiedProvider>());
            }
            else
            {
                // Callers get null, not an empty collection, when the parent is null, being
                // deleted or already deleted.
                return null;
            }
        }

        /// <summary>
        /// A parent counts as valid only if it exists and is neither being deleted nor already
        /// deleted.
        /// </summary>
        private bool ParentIsValidForBrowsable(ICoreObject parentToCheck)
        {
            if (parentToCheck == null || parentToCheck.IsDeleting || parentToCheck.IsDeleted)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
        {
            // Always an empty collection, whatever the parent, relations or target collection.
            return new BrowsableCollection();
        }

        bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
        {
            get
            {
                return false;
            }
        }

        #endregion IGenericBrowserBrowser - Methods

        /// <summary>
        /// Creates a new instance of FailsafeOnlineBrowsingExtension
        /// </summary>
        private FailsafeOnlineBrowsingExtension()
        {

        }

        /// <see cref="Siemens.Welrator.Safety.Interface.AbstractDlc.OnPostAttach()"/>
        protected override void OnPostAttach()
        {
            // Registered under the full type name of OmsPlusNonVerifiedProviderDlc, as the
            // IOmsPlusNonVerifiedProvider that GetChildren resolves.
            base.Register<IOmsPlusNonVerifiedProvider>(typeof(OmsPlusNonVerifiedProviderDlc).FullName);
        }
    }
}
