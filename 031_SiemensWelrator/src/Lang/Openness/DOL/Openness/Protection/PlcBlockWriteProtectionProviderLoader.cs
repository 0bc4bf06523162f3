/*
 * Supplies the children of the "Protection.PlcBlockWriteProtectionProvider" relation. For a
 * browsable object whose core object is a block, it returns a collection holding one
 * PlcBlockWriteProtectionProvider. The collection is empty when the running engineering version is
 * below V21_00 or the block cannot be write protected.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Openness.DOL.Openness.Protection
{
    internal class PlcBlockWriteProtectionProviderLoader : ServiceLoader
    {
        private readonly IWorkingContext m_WorkingContext;

        public PlcBlockWriteProtectionProviderLoader(IWorkingContext workingContext)
        {
            // A null working context throws, and the stored context is handed to each provider
            // created.
            m_WorkingContext = workingContext ?? throw new System.ArgumentNullException(nameof(workingContext));
        }

        protected override string RelationName => "Protection.PlcBlockWriteProtectionProvider";

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
        {
            var parentCollection = new BrowsableCollection(collectionBehavior);

            var block = TryGetBlock(parent);

            // Both conditions must hold, and otherwise the collection is returned empty.
            if (IsSupportedOpennessVersion()
                && IsWriteProtectable(block))
            {
                parentCollection.Add(new PlcBlockWriteProtectionProvider(parent, m_WorkingContext, block));
            }
            return parentCollection;
        }

        private static IBlockInternal TryGetBlock(IBrowsable browsable)
        {
            var coreObject = browsable.GetService<ICoreObject>();
            // Returns null when the object has no core object or when that core object's IECPL
            // object is not an IBlockInternal.
            return coreObject?.GetIECPLObject() as IBlockInternal;
        }

        private static bool IsSupportedOpennessVersion()
        {
            var version = EngineeringVersion.GetCurrentVersion();
            if (version.CompareTo(ProjectVersionConstants.V21_00) < 0)
            {
                return false;
            }

            return true;
        }

        private static bool IsWriteProtectable(IBlock block)
        {
            // For a null block this comparison is null rather than false, so it falls through, the
            // null-conditional call below yields null and the method returns false.
            if (block?.IsSupported(false) == false)
                return false;

            var languageService = block?.GetLanguageService<IIecplObjectWriteProtection>();
            return languageService?.WriteProtectable == true;
        }
    }
}
