/*
 * Adds a SafetyBaseIdProvider as a browsable child under its relation name. There is one child
 * when the parent yields a working context and a Plus F-CPU with fail-safe functionality active
 * and base ID support; otherwise the collection is empty.
 */
namespace Siemens.Welrator.Safety.Openness.Service
{
    using System.Collections;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Openness.Browsable;

    internal class SafetyBaseIdProviderLoader : BaseOpennessServiceLoader
    {
        private SafetyBaseIdProviderLoader()
        {
        }

        protected override string RelationName => "Siemens.Simatic.Safety.Openness.Relations.SafetyBaseIdProvider";

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent,
                                                              BrowsableCollectionBehavior collectionBehavior)
        {
            ICoreObject coreParent = ServiceProviderHelper.AccessService<ICoreObject>(parent);

            IList childCollection = new List<IBrowsable>();

            // Short-circuit order keeps fCpu from being read when either lookup fails.
            if (TryGetWorkingContext(coreParent, out IWorkingContext workingContext) &&
                TryCreateFomObject(coreParent, out IFCpu fCpu) &&
                fCpu.TypeInformation.IsPlus && fCpu.CpuInformation.IsFailsafeFunctionalityActive && fCpu.IsBaseIdSupported)
            {
                IBrowsable safetyBaseIdProvider = new SafetyBaseIdProvider(parent, workingContext, fCpu);
                childCollection.Add(safetyBaseIdProvider);
            }

            return new BrowsableCollection(childCollection, collectionBehavior);
        }
    }
}
