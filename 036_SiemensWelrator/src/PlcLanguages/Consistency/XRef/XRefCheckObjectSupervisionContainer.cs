/*
 * Serves as the abstract cross-reference check object for the supervision container itself, where
 * subclasses decide which ProDiag owners to create. The constructor accepts a null container, so
 * both public methods guard against it. GetXRefOwners returns an empty list when the container is
 * null or the factory cannot be loaded. GetIdentManager returns null for a null container.
 */
namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
    using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Consistency;

    internal abstract class XRefCheckObjectSupervisionContainer : IXRefCheckObject
    {
        private readonly IWorkingContext m_WorkingContext;

        protected readonly ICoreObject m_SupervisionContainer;

        /// <summary>
        /// This is only called from GetXRefOwners, after the container and the loaded factory have
        /// both been checked for null.
        /// </summary>
        protected abstract IEnumerable<IXRefOwner> CreateProDiagXrefOwners(IProDiagXRefOwnersFactory proDiagXRefOwnersFactory);

        public ICoreObject CoreObject
        {
            get { return this.m_SupervisionContainer; }
        }

        internal XRefCheckObjectSupervisionContainer(ICoreObject supervisionContainer, IWorkingContext workingContext)
        {
            this.m_SupervisionContainer = supervisionContainer;
            this.m_WorkingContext = workingContext;
        }

        public IEnumerable<IXRefOwner> GetXRefOwners()
        {
            List<IXRefOwner> xrefOwners = new List<IXRefOwner>();
            if (this.m_SupervisionContainer == null)
            {
                return xrefOwners;
            }
            IProDiagXRefOwnersFactory proDiagXRefOwnersFactory = this.m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.ProDiagSv.DOL.Consistency.ProDiagXRefOwnersFactory", false) as IProDiagXRefOwnersFactory;
            if (proDiagXRefOwnersFactory != null)
            {
                // The subclass's owners are copied into a new list, so callers always receive a
                // list even when the subclass returns none.
                xrefOwners.AddRange(CreateProDiagXrefOwners(proDiagXRefOwnersFactory));
            }
            return xrefOwners;
        }

        public IIdentManager GetIdentManager()
        {
            if (this.m_SupervisionContainer == null)
            {
                return null;
            }
            else
            {
                // The ident manager factory is resolved from the container and asked for a
                // business-logic manager under a fixed GUID key. The `as` cast returns null if the
                // result is not an IIdentManager.
                return IdentManagerUtilities.LoadIdentManagerFactory(this.m_SupervisionContainer).GetBusinessLogicIdentManager(this.m_SupervisionContainer, "3AA1CF28-A6DA-4FCD-B4C9-6A23D97CAE4E") as IIdentManager;
            }
        }
    }
}
