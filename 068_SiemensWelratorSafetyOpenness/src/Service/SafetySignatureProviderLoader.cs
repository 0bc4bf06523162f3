using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Openness.Browsable;

namespace Siemens.Welrator.Safety.Openness.Service
{
    /// <summary>
    /// Provides properties with signature values.
    /// </summary>
    internal class SafetySignatureProviderLoader : BaseOpennessServiceLoader
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="SafetySignatureProviderLoader" /> class from being created.
        /// </summary>
        private SafetySignatureProviderLoader()
        {
        }

        /// <summary>
        /// Gets the relation name to which this loader (as service implementation) should be assigned to.
        /// </summary>
        /// <value>
        /// The relation name.
        /// </value>
        protected override string RelationName
        {
            get { return "Siemens.Simatic.Safety.Openness.Relations.SafetySignatureProvider"; }
        }

        /// <summary>
        /// Called to get the content of the browsable.
        /// </summary>
        /// <param name="parent">The parent browsable from which you were queried.</param>
        /// <param name="collectionBehavior">Describes how the collection should be updated. Currently only values for getting the children first time are supported. In other cases a empty collection will be returned.</param>
        /// <returns>
        /// Browsable collection.
        /// </returns>
        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, BrowsableCollectionBehavior collectionBehavior)
        {
            IList browsableList = new List<IBrowsable>();

            // A SafetyAdministration gets a program-level provider built from its F-CPU; every
            // other parent is checked as a possible block.
            if (parent is SafetyAdministration safetyAdministration)
            {
                // When the CPU is not valid, the list stays empty and no provider is shown,
                // instead of an exception being raised.
                if (OpennessFCpuValidator.IsFCpuValid(safetyAdministration.GetFCpu()))
                {
                    IBrowsable signatureValue = new SafetySignatureProvider(parent, safetyAdministration.WorkingContext, safetyAdministration.GetFCpu());
                    browsableList.Add(signatureValue);
                }
            }
            else
            {
                ICoreObject coreObject = ServiceProviderHelper.AccessService<ICoreObject>(parent);
                if (TryGetWorkingContext(coreObject, out IWorkingContext workingContext)
                    && TryCreateFomObject<IFBlock>(coreObject, out IFBlock newBlock)
                    && newBlock.IsPlusBlock)
                {
                    IBrowsable signatureValue = new SafetySignatureProvider(parent, workingContext, newBlock);
                    browsableList.Add(signatureValue);
                }
            }

            return new BrowsableCollection(browsableList, collectionBehavior);
        }
    }
}
