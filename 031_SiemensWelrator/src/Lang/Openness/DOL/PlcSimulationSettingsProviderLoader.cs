/*
 * Creates a PlcSimulationSettingsProvider node for the given parent each time the base loader asks
 * for children under the relation name reported by RelationName.
 */
using Siemens.Automation.Basics.Browsing;

using System;


namespace Siemens.Welrator.Lang.Openness.DOL
{
    internal class PlcSimulationSettingsProviderLoader : Siemens.Welrator.Lang.BlockLogic.Openness.ServiceLoader
    {
        /// <summary>
        /// This field is overwritten on every OnGetChildren call and holds only the node created
        /// most recently.
        /// </summary>
        IBrowsable m_TargetBrowsable;

        const string c_RelationName = "PlcSimulationSettingsProvider";
        protected override string RelationName
        {
            get
            {
                return PlcSimulationSettingsProviderLoader.c_RelationName;
            }
        }

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // Each call creates a fresh node wrapping the parent. The returned collection always
            // holds exactly one item, and relationName is not checked here.
            m_TargetBrowsable = new PlcSimulationSettingsProvider(parent);

            return new BrowsableCollection(new IBrowsable[1] { m_TargetBrowsable }, collectionBehavior);
        }
    }
}
