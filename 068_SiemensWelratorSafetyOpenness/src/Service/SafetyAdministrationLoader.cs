/*
 * Adds the SafetyAdministration object as a browsable child of a device object under the named
 * relation. The child appears only when a working context and an F-CPU wrapper can be obtained for
 * the parent, and the CPU is a Plus type with fail-safe functionality active. Otherwise the
 * collection returned is empty.
 */
namespace Siemens.Welrator.Safety.Openness.Service
{
    using System.Collections;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Openness.Browsable;

    internal class SafetyAdministrationLoader : BaseOpennessServiceLoader
    {
        /// <summary>
        /// Resolved again on each access, from the registration made in OnPostAttach.
        /// </summary>
        private IFailsafeAccessControl FailsafeAccessControl => this.Resolve<IFailsafeAccessControl>();

        private SafetyAdministrationLoader()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
        }

        protected override string RelationName => "Siemens.Simatic.Safety.Openness.Relations.SafetyAdministration";

        protected override IBrowsableCollection OnGetChildren(IBrowsable parent,
                                                              BrowsableCollectionBehavior collectionBehavior)
        {
            ICoreObject coreParent = ServiceProviderHelper.AccessService<ICoreObject>(parent);

            IList childCollection = new List<IBrowsable>();

            // The conditions run left to right, so the F-CPU properties are read only after both
            // lookups have succeeded.
            if (TryGetWorkingContext(coreParent, out IWorkingContext workingContext) &&
                TryCreateFomObject(coreParent, out IFCpu fCpu) &&
                fCpu.TypeInformation.IsPlus && fCpu.CpuInformation.IsFailsafeFunctionalityActive)
            {
                IBrowsable safetyAdministration = new SafetyAdministration(parent, workingContext, fCpu, FailsafeAccessControl);
                childCollection.Add(safetyAdministration);
            }

            return new BrowsableCollection(childCollection, collectionBehavior);
        }
    }
}
