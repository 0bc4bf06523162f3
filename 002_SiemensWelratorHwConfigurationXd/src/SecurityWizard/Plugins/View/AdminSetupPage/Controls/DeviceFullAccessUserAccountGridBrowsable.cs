/*
 * Gives the admin setup grid a flat list with one child browsable per user in an injected user
 * sequence. On each "GetChildBrowsables" request, the list is rebuilt from scratch: the old
 * collection is disposed and a new one is filled. Each user is wrapped by the injected account
 * browsable factory, together with a new property container from the container factory. The class
 * owns the current collection and disposes it on Dispose, then sets the field to null. For that
 * reason, child queries and ChildBrowsableCollection belong only to a node that has not yet been
 * disposed.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Controls
{
    internal class DeviceFullAccessUserAccountGridBrowsable : IDeviceFullAccessUserGridBrowsable
    {
        #region Fields

        /// <summary>
        /// The sequence is enumerated again on every child query, so changes to a live source show
        /// up on the next rebuild.
        /// </summary>
        private readonly IEnumerable<IUmcUserHwcnModel> m_Users;

        private readonly IDeviceUserBrowsablePropertyContainerFactory m_BrowsablePropertyContainerFactory;
        private readonly IDeviceFullAccessUserAccountBrowsableFactory m_DeviceFullAccessUserAccountBrowsableFactory;

        private bool disposedValue;

        /// <summary>
        /// Kept as a field open to derived classes within the assembly; this class neither sets nor
        /// reads it.
        /// </summary>
        protected internal IList<IPropertyAdapter> m_PropertyAdapters;

        private BrowsableCollection m_ChildBrowsableCollection;

        /// <summary>
        /// Serves as the name attribute and as the localized type and attribute names.
        /// </summary>
        private readonly String m_GetNameOfNameAttribute = "UserName";

        #endregion

        #region Constructor

        internal DeviceFullAccessUserAccountGridBrowsable(
            IEnumerable<IUmcUserHwcnModel> users, 
            IDeviceUserBrowsablePropertyContainerFactory browsablePropertyContainerFactory, 
            IDeviceFullAccessUserAccountBrowsableFactory deviceFullAccessUserAccountBrowsableFactory
            )
        {
            // Starts with an empty collection, so the first child query and
            // ChildBrowsableCollection both have a non-null instance before any rebuild.
            m_ChildBrowsableCollection = new BrowsableCollection();

            m_Users = users;

            m_BrowsablePropertyContainerFactory = browsablePropertyContainerFactory;
            m_DeviceFullAccessUserAccountBrowsableFactory = deviceFullAccessUserAccountBrowsableFactory;
        }

        #endregion

        bool IBrowsable.IsLink => false;
        bool IBrowsable.IsDeleted => false;
        bool IBrowsable.SupportsMultiRelationQuery => false;

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(
            String[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            String[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            // Handle Browsable Tree
            if (!String.Equals(relationNames[0], "GetChildBrowsables", StringComparison.OrdinalIgnoreCase))
            {
                // The first relation name must be present, because relationNames[0] is read
                // directly; only that first entry is checked, with any letter casing. Any other
                // relation yields null rather than an empty collection.
                return null;
            }

            // Handle Browsable FlatList
            m_ChildBrowsableCollection.Dispose();
            // Replaces the collection on every call, so a previously returned collection is
            // disposed and must not be used again.
            m_ChildBrowsableCollection = new BrowsableCollection();

            foreach (IUmcUserHwcnModel user in m_Users)
            {
                // Each user gets its own new property container, so no property state is shared
                // between rows; for example, three users produce three containers and three
                // children.
                IBrowsable deviceFullAccessUser = m_DeviceFullAccessUserAccountBrowsableFactory.CreateDeviceFullAccessUserAccountBrowsable(
                    user,
                    m_BrowsablePropertyContainerFactory.CreateDeviceUserBrowsablePropertyContainer());

                m_ChildBrowsableCollection.Add(deviceFullAccessUser);
            }

            return m_ChildBrowsableCollection;
        }

        String IBrowsableTypeInfo.TypeName => GetType().FullName;

        /// <summary>
        /// Returns whatever collection is current: empty before the first query, the latest rebuild
        /// after one, and null after Dispose.
        /// </summary>
        BrowsableCollection IDeviceFullAccessUserGridBrowsable.ChildBrowsableCollection => m_ChildBrowsableCollection;

        Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo[] Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo.GetBaseTypes()
        {
            // Returns null rather than an empty array when asked for base types.
            return null;
        }

        Siemens.Automation.Basics.ImageResource Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo.GetIcon()
        {
            return null;
        }

        Siemens.Automation.Basics.MultiLanguageString Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            // Returns "UserName" whatever attribute is asked for.
            return m_GetNameOfNameAttribute;
        }

        Siemens.Automation.Basics.MultiLanguageString Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            // Returns the same text whether or not the plural form is requested.
            return m_GetNameOfNameAttribute;
        }

        String Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return m_GetNameOfNameAttribute;
        }

        /// <summary>
        ///     The following code added to correctly implement the disposable pattern.
        /// </summary>
        /// <param name="disposing"> true to release both managed and unmanaged resources; false to release only unmanaged resources. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    m_ChildBrowsableCollection.Dispose();
                    // Setting the field to null means any later rebuild or property read works on
                    // a missing collection.
                    m_ChildBrowsableCollection = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        ///     The following code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
