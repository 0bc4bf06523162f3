/*
 * Exposes a root tree node for the active users, whose children come from an injected user
 * browsable provider. A "GetChildBrowsables" query swaps in a fresh child collection from the
 * provider, and any other query gets an empty collection, so the node still shows but without
 * children. The class owns whichever child collection it last fetched or created. It disposes that
 * collection when the next child query replaces it, or when the node itself is disposed.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Logging;
using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.Browsable
{
    /// <summary>
    /// Browsable that provides the active users as child browsables
    /// </summary>
    internal class ActiveUmcUserRootBrowsable : IActiveUmcUserRootBrowsable
    {
        #region Fields

        /// <summary>
        /// Supplies the child collection, taking the browsing filter it is given on each child
        /// query.
        /// </summary>
        private readonly IUserBrowsableProvider m_UserBrowsableProvider;

        /// <summary>
        /// The only collection this node owns; it is null until a child query runs or
        /// ChildBrowsables is read.
        /// </summary>
        private BrowsableCollection m_ChildBrowsableCollection;
        private bool disposedValue;

        #endregion
        internal ActiveUmcUserRootBrowsable(IUserBrowsableProvider userBrowsableProvider)
        {
            m_UserBrowsableProvider = userBrowsableProvider;
        }

        #region IBrowsable

        bool IBrowsable.IsLink => false;
        bool IBrowsable.IsDeleted => false;
        bool IBrowsable.SupportsMultiRelationQuery => false;

        IBrowsableCollection IBrowsable.GetRelatedObjects(
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            // Searches the whole relationNames array with exact, case-sensitive matching, so the
            // child relation can appear at any position.
            if (relationNames.Contains("GetChildBrowsables"))
            {
                // Disposes the previous collection before replacing it, so a caller still holding
                // the old ChildBrowsables instance has a disposed object after each new child
                // query.
                m_ChildBrowsableCollection?.Dispose();
                m_ChildBrowsableCollection = m_UserBrowsableProvider.GetUiBrowsableCollection(filter);

                return m_ChildBrowsableCollection;
            }
            else
            {
                // Just deliver an empty collection to just show the users tree node without child browsables
                return new BrowsableCollection(); ;
            }
        }

        string IBrowsableTypeInfo.TypeName => GetType().FullName;

        /// <summary>
        /// Creates and keeps an empty collection on first read, so this never returns null; a later
        /// child query disposes and replaces it.
        /// </summary>
        BrowsableCollection IActiveUmcUserRootBrowsable.ChildBrowsables => 
            m_ChildBrowsableCollection ?? (m_ChildBrowsableCollection = new BrowsableCollection());

        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            // No base types are reported, and an empty array is returned rather than null.
            return new IBrowsableTypeInfo[0];
        }

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return null;
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            return string.Empty;
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return string.Empty;
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return string.Empty;
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposes only the collection currently held; collections returned earlier
                    // were already disposed when they were replaced.
                    m_ChildBrowsableCollection?.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
