/*
 * Creates a VirtualPlcSettingsProvider node for the given parent whenever the base loader requests
 * children under the relation name returned by RelationName.
 */
using Siemens.Automation.Basics.Browsing;

using System;


namespace Siemens.Welrator.Lang.Openness.DOL
{
    internal class VirtualPlcSettingsProviderLoader : Siemens.Welrator.Lang.BlockLogic.Openness.ServiceLoader
    {
        /// <summary>
        /// This field is reassigned on every OnGetChildren call and keeps only the newest node.
        /// </summary>
        IBrowsable m_TargetBrowsable;

        const string c_RelationName = "VirtualPlcSettingsProvider";
        protected override string RelationName
        {
            get
            {
                return VirtualPlcSettingsProviderLoader.c_RelationName;
            }
        }

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Each call wraps the parent in a new node and returns a collection with exactly one
            // item. The relationName argument is not used.
            m_TargetBrowsable = new VirtualPlcSettingsProvider(parent);

            return new BrowsableCollection(new IBrowsable[1] { m_TargetBrowsable }, collectionBehavior);
        }
    }
}
