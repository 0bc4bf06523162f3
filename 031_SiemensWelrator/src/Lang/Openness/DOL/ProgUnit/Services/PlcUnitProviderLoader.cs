/*
 * Serves the "PlcUnitProvider" relation. It looks among the parent's folders for ones of the
 * program-units folder type. When exactly one such folder exists, it returns a single
 * PlcUnitProvider built from the parent and that folder; zero or several matches give an empty
 * collection.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockLogic.Openness;

namespace Siemens.Welrator.Lang.Openness.DOL.ProgUnit.Services
{
    internal class PlcUnitProviderLoader : ServiceLoader
    {
        protected override string RelationName
        {
            get
            {
                return "PlcUnitProvider";
            }
        }

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // 1. Fetch the default ProgramUnits folder
            string[] relations = { "Siemens.Automation.DomainModel.FolderParentData.Folders" };
            TargetTypeFilter filter = new TargetTypeFilter("Siemens.Automation.DomainModel.FolderData.ProgramUnitsFolder");

            // The type filter keeps only program-units folders, and the caller's collection
            // behavior is passed through unchanged.
            IBrowsableCollection folders = parent.GetRelatedObjects(relations, filter, null, null, collectionBehavior);

            // 2. Create a PlcUnitProvider to return when only single folder is found
            if (folders.Count == 1)
            {
                // For example, one matching folder yields one provider, while two matching folders
                // yield an empty collection.
                PlcUnitProvider[] result = { new PlcUnitProvider(parent, folders[0]) };
                return new BrowsableCollection(result, collectionBehavior);
            }

            // An empty collection is returned rather than null, so callers can always read Count.
            return new BrowsableCollection(Array.Empty<IBrowsable>(), collectionBehavior);
        }
    }
}
