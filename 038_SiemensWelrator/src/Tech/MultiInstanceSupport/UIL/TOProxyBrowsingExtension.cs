using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOLExternal;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.UIL
{
    /// <summary>
    /// Implements IGenericBrowserBrowsingExtension in order to produce a browse collection of TO proxy members.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Tech.MultiInstanceSupport.UIL.TOProxyBrowsingExtension")]
    internal class TOProxyBrowsingExtension : IGenericBrowserBrowsingExtension, IDisposable
    {
        #region Private

        /// <summary>
        /// Unwraps a synthetic node to its core object; any other non-core object gives null.
        /// </summary>
        private static ICoreObject GetCoreObject(object @object)
        {
            if (@object is TOProxyBrowsableNode browsableNode)
            {
                return browsableNode.CoreObject;
            }
            else 
            {
                return @object as ICoreObject;
            }
        }
        #endregion // Private

        #region Static methods 

        // get interface member or AT member
        public static IMemberContainer GetMember(object @object)
        {
            if (@object is TOProxyBrowsableNode browsableNode)
            {
                return browsableNode.Member;
            }

            var coreObject = @object as ICoreObject;
            if (coreObject is null)
            {
                return null;
            }

            ITOProxyDOL toProxyDOL = coreObject.GetTOProxyDOL();
            if (toProxyDOL != null)
            {
                return toProxyDOL.Member;
            }

            var iecplBlock = coreObject.GetIECPLObject();
            // The view element flags are passed as a raw combined value.
            return iecplBlock?.BlockInterface?.CreateDataView(ViewElements.AllButSections);
        }

        /// <summary>
        /// Builds one entry per distinct direct child of the parent that leads to a TO proxy, so
        /// proxies sharing a struct yield a single struct node.
        /// </summary>
        public static IBrowsableCollection GetBrowsableChildrenCollection(object parent)
        {
            var toProxies = GetCoreObject(parent).GetTOProxies();

            var columnsCollection = new BrowsableCollection();

            // GetMember must not return null here; a parent without a member would throw.
            MemberID parentMemberID = GetMember(parent).MemberID;

            // Add all child columns of all the block's TO proxies, but each browsable node only exists once.
            foreach (ICoreObject toProxy in toProxies)
            {
                var toProxyDOL = toProxy.GetTOProxyDOL();
                IMember toProxyMember = toProxyDOL.Member;
                if (toProxyMember is null)
                {
                    continue;
                }

                // The search must return the next child column of the respective search member.
                // Since the TO proxy is loaded after its components (DB_StartT and DB_VTime for DFB_PT), both GetTOProxy
                // and GetNextChild return the same reference, and thus the TO proxy would not be included in the list.
                // In this case, the TO proxy's parent must be included instead (DFB_PT.StartT{:=DB_StartT}).
                IMember nextInterfaceColumn = GetNextChild(parentMemberID, toProxyMember);

                if (nextInterfaceColumn is null)
                {
                    continue;
                }

                // Same reference means the proxy member itself is the direct child, so its own
                // browsable is shown.
                if (ReferenceEquals(toProxyMember, nextInterfaceColumn))
                {
                    // toProxyMember is not part of the parent block interface (it may be an AT member in the parent block interface)
                    columnsCollection.Add(toProxy.GetService<IBrowsable>());
                }
                else if (Contains(columnsCollection, nextInterfaceColumn) == null)
                {
                    columnsCollection.Add(new TOProxyBrowsableNode(nextInterfaceColumn, toProxyDOL));
                }
            }

            return columnsCollection;
        }

        // check whether the browseable collection contains the member
        public static bool Contains(BrowsableCollection collection, IBrowsable browsable)
        {
            return Contains(collection, GetMember(browsable)) != null;
        }

        /// <summary>
        /// Linear search by MemberID; it returns the matching entry or null and relies on every
        /// entry having a member.
        /// </summary>
        private static IBrowsable Contains(BrowsableCollection collection, IMemberContainer member)
        {
            var memberID = member.MemberID;
            foreach (IBrowsable browsable in collection)
            {
                if (GetMember(browsable).MemberID == memberID)
                {
                    return browsable;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the next Child which has to be shown in the hierarchy. This is normally the leaf itself. If a leaf is a
        /// part of a struct, the top struct variable is returned, because this structure is only built up in the
        /// browse-collection. All sections without any content or additional comment line are left out.
        /// </summary>
        private static IMember GetNextChild(MemberID parentMemberID, IMemberContainer leaf) 
        {
            if (!leaf.MemberID.StartsWithIdPath(parentMemberID))
            {
                return null;
            }

            // Example: parent P, leaf P.S.A.B with section S gives A, since S is skipped and A's
            // parent is P.
            IMember member;
            do
            {
                member = leaf as IMember;
                leaf = leaf.Parent;
                if (leaf?.IsSection == true)
                {
                    leaf = leaf.Parent;
                }
                // Reaching a member with no parent ends the walk with null instead of looping.
                if (leaf == null) // fix for UI-83749: ATBag does not have a parent
                {
                    return null;
                }
            } while (leaf!.MemberID != parentMemberID);

            return member;
        }

        #endregion // Static methods

        #region IGenericBrowserBrowsingExtension Members

        IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handles exactly one relation name; any other count or name returns null so other
        /// extensions can answer.
        /// </summary>
        IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (relationNames == null)
            {
                throw new ArgumentNullException("relationNames");
            }

            if (relationNames.Length != 1)
            {
                return null;
            }

            if (relationNames[0] == "TOProxy")
            {
                return new TOProxyBrowsableCollection(parent, sorter, filter, collectionBehavior);
            }
            else if (relationNames[0] == "TOProxyChildren")
            {
                return parent.GetRelatedObjects(relationNames, filter, sorter,collectionBehavior:collectionBehavior);
            }

            return null;
        }

        bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery => throw new NotImplementedException();

        #endregion

        void IDisposable.Dispose()
        {
        }
    }
}
