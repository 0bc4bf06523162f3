/*
 * Creates a ProcessImageProvider node for the given parent whenever the base loader asks for
 * children under the relation name given by RelationName.
 */
using Siemens.Automation.Basics.Browsing;

using System;


namespace Siemens.Welrator.Lang.Openness.DOL
{
    internal class ProcessImageProviderLoader : Siemens.Welrator.Lang.BlockLogic.Openness.ServiceLoader
    {
        /// <summary>
        /// This field is replaced on each OnGetChildren call and holds only the last node created.
        /// </summary>
        IBrowsable m_TargetBrowsable;

        const string c_RelationName = "ProcessImageProvider";
        protected override string RelationName
        {
            get
            {
                return ProcessImageProviderLoader.c_RelationName;
            }
        }

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Every call yields a fresh node wrapping the parent, returned as a one-item
            // collection; relationName is not examined.
            m_TargetBrowsable = new ProcessImageProvider(parent);

            return new BrowsableCollection(new IBrowsable[1] { m_TargetBrowsable }, collectionBehavior);
        }
    }
}
