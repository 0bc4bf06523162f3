/*
 * Serves the "PlcUnitSystemGroupParent" relation. It resolves the target of the parent core object
 * and wraps it in a PlcSoftwareBrowsable. It then runs the same program-units folder search as
 * PlcUnitProviderLoader on that software browsable. When exactly one folder is found, the provider
 * is built on the software browsable rather than on the incoming parent.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;

namespace Siemens.Welrator.Lang.Openness.DOL.ProgUnit.Services
{
    internal class PlcUnitSystemGroupParentProviderLoader : ServiceLoader
    {
        protected override string RelationName
        {
            get
            {
                return "PlcUnitSystemGroupParent";
            }
        }

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            // 1. Fetch the default ProgramUnits folder

            ICoreObject coreObject = (parent as ICoreObject).GetTarget();

            // The provider's Parent relation, deletion state and working context all come from
            // this browsable, not from the input parent.
            IBrowsable plcSoftware = new PlcSoftwareBrowsable(coreObject);

            string[] relations = { "Siemens.Automation.DomainModel.FolderParentData.Folders" };
            TargetTypeFilter filter = new TargetTypeFilter("Siemens.Automation.DomainModel.FolderData.ProgramUnitsFolder");

            // The folder search runs on the software browsable using the same relation and type
            // filter as PlcUnitProviderLoader.
            IBrowsableCollection folders = plcSoftware.GetRelatedObjects(relations, filter, null, null, collectionBehavior);

            // 2. Create a PlcUnitProvider to return when only single folder is found
            if (folders.Count == 1)
            {
                // Exactly one folder is required. The provider pairs it with the software
                // browsable, so its Parent relation returns that browsable.
                PlcUnitProvider[] result = { new PlcUnitProvider(plcSoftware, folders[0]) };
                return new BrowsableCollection(result, collectionBehavior);
            }

            // Zero or several folders give an empty collection, not null.
            return new BrowsableCollection(Array.Empty<IBrowsable>(), collectionBehavior);
        }
    }
}
