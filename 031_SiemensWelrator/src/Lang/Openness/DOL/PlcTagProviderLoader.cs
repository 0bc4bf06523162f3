/*
 * Creates a PlcTagProvider node for the given parent whenever the base loader requests children
 * under the relation name that RelationName reports.
 */
using Siemens.Automation.Basics.Browsing;

using System;


namespace Siemens.Welrator.Lang.Openness.DOL
{
    internal class PlcTagProviderLoader : Siemens.Welrator.Lang.BlockLogic.Openness.ServiceLoader
    {
        /// <summary>
        /// This field is reassigned on each OnGetChildren call and keeps only the node built most
        /// recently.
        /// </summary>
        IBrowsable m_TargetBrowsable;

        const string c_RelationName = "PlcTagProvider";
        protected override string RelationName
        {
            get
            {
                return PlcTagProviderLoader.c_RelationName;
            }
        }

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Each call makes a new node around the parent and returns a collection of exactly one
            // item; relationName is ignored.
            m_TargetBrowsable = new PlcTagProvider(parent);

            return new BrowsableCollection(new IBrowsable[1] { m_TargetBrowsable }, collectionBehavior);
        }
    }
}
