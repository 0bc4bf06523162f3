using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Factory of the call structure view: its root collection is a <see cref="CallCollection"/> over the
    /// target program of the frame information handed in as context (like DependencyFactory does for the
    /// dependency structure).
    /// </summary>
    internal class CallFactory : PSFactoryBase
    {
        public override Automation.DomainServices.IDomainGridObjectCollection GetRootItems(object context, string policy,
            Automation.DomainServices.IDomainGridObjectCollectionContext collContext)
        {
            this.FrameInformation = context as FrameInformation;
            if (this.FrameInformation == null)
            {
                return null;
            }

            ICoreObject coreObject = this.FrameInformation.TargetProgram;
            // A deleted or deleting program yields no root items.
            if (coreObject == null || coreObject.IsDeleting || coreObject.IsDeleted)
            {
                return null;
            }

            if (collContext != null)
            {
                m_IDomainGrid = collContext.AssociatedDomainGrid as IDomainGrid;
                IServiceProvider serviceProvider = m_IDomainGrid as IServiceProvider;
                if (serviceProvider != null)
                {
                    LocalSelectionProvider = serviceProvider.GetService(typeof(ILocalSelectionProvider)) as ILocalSelectionProvider;
                }
            }

            DomainGridObjectCollection = new CallCollection(this, null, null, policy, this.WorkingContext, collContext, null);
            DomainGridObjectCollection.Context = coreObject;
            return DomainGridObjectCollection;
        }
    }
}
