// Stands in for the host framework's IPI core: the DLC PersistenceProxyAccess of a working context, which hands out the
// persistence proxy that the IPI file opened below the context hangs by: the object of the context's persistence whose
// sub-persistence id (IPersistenceProxyAttributes) is set, as the framework sets it when it opens the file below its proxy.
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.IPI.BL;
using Siemens.Automation.CommonServices.IPI.Model;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.IPI.Core.BusinessLogic
{
    [DlcServiceId("Siemens.Automation.CommonServices.IPI.Core.BusinessLogic.PersistenceProxyAccess")]
    public sealed class PersistenceProxyAccess : IPersistenceProxyAccess, IDlc
    {
        /// <summary>The proxy of the IPI file opened below this context; null while none is (more than one: the first).</summary>
        public ICoreObject GetPersistenceProxy()
        {
            var persistence = (ICorePersistence)WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");
            ICoreContext context = persistence.ProjectContext;
            using (ICoreObjectCollection objects = context.GetCoreObjectCollection(context.CreateQuery("SELECT o.OBJECTS FROM DERIVED(CoreObject) o")))
            {
                return objects.Cast<ICoreObject>().FirstOrDefault(o => !o.IsDeleted
                    && (o.TryGetAttributeSet(typeof(IPersistenceProxyAttributes)) as IPersistenceProxyAttributes)?.SubPersistenceId != Guid.Empty);
            }
        }

        public IWorkingContext WorkingContext { get; private set; }

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }

        public void PostAttach() { }

        public void PreDetach() { }

        public void Detach() => WorkingContext = null;

        public IDlc Clone(IWorkingContext workingContext) => new PersistenceProxyAccess();

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public string ClassName => GetType().FullName;
    }
}
