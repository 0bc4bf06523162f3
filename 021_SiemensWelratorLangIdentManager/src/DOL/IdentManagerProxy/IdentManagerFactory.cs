using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy
{
    /// <summary>
    /// The factory of the ident managers that the PLC languages load by service id (036's service container names it
    /// for IIdentManagerFactory). A program object (block, watch table, supervision container, trace) holds one ident
    /// container per context provider GUID, made by CreateIdentManagerModelInstance as the XML storage makes it; the
    /// manager of a pair of object and GUID is made over that container on the first get, as the consistency check
    /// builds one (its context, tag and alarm subsystems), and kept until it is disposed or the model is reset.
    /// </summary>
    [DlcServiceId("PlcLanguages.BlockLogic.IdentManager")]
    internal sealed class IdentManagerFactory : AbstractDlc, IIdentManagerFactory
    {
        private readonly Dictionary<ICoreObject, Dictionary<string, Workflow.IdentManager>> m_Managers =
            new Dictionary<ICoreObject, Dictionary<string, Workflow.IdentManager>>();

        public void CreateIdentManagerModelInstance(ICoreObject contextObject, string contextProviderGuid)
        {
            IdentXmlStorageManager.CreateIdentManagerModelInstance(contextObject, contextProviderGuid);
        }

        /// <summary>
        /// The manager held for the pair is disposed and its container replaced by an empty one.
        /// </summary>
        public void ResetIdentManagerModelInstance(ICoreObject contextObject, string contextProviderGuid)
        {
            DisposeBusinessLogicIdentManager(contextObject, contextProviderGuid);
            FindIdentContainer(contextObject, contextProviderGuid)?.Delete();
            CreateIdentManagerModelInstance(contextObject, contextProviderGuid);
        }

        /// <summary>
        /// Null when the object holds no ident container for the GUID (no model instance made).
        /// </summary>
        public IIdentManagerExternal GetBusinessLogicIdentManager(ICoreObject contextObject, string contextProviderGuid)
        {
            if (contextObject == null)
            {
                throw new ArgumentNullException(nameof(contextObject));
            }
            lock (m_Managers)
            {
                if (!m_Managers.TryGetValue(contextObject, out var managers))
                {
                    m_Managers[contextObject] = managers = new Dictionary<string, Workflow.IdentManager>(StringComparer.OrdinalIgnoreCase);
                }
                if (managers.TryGetValue(contextProviderGuid ?? string.Empty, out var manager) && !manager.IsDisposed)
                {
                    return manager;
                }
                ICoreObject identContainer = FindIdentContainer(contextObject, contextProviderGuid);
                if (identContainer == null)
                {
                    return null;
                }
                manager = CreateIdentManager(identContainer);
                managers[contextProviderGuid ?? string.Empty] = manager;
                return manager;
            }
        }

        public void DisposeBusinessLogicIdentManager(ICoreObject contextObject, string contextProviderGuid)
        {
            if (contextObject == null)
            {
                throw new ArgumentNullException(nameof(contextObject));
            }
            Workflow.IdentManager manager = null;
            lock (m_Managers)
            {
                if (m_Managers.TryGetValue(contextObject, out var managers) && managers.TryGetValue(contextProviderGuid ?? string.Empty, out manager))
                {
                    managers.Remove(contextProviderGuid ?? string.Empty);
                    if (managers.Count == 0)
                    {
                        m_Managers.Remove(contextObject);
                    }
                }
            }
            if (manager != null && !manager.IsDisposed)
            {
                manager.Dispose();
            }
        }

        public IIdentChangeBroker CreateIdentChangeBrokerInstance(IIdentManagerExternal identManager)
        {
            return new IdentChangeBroker(identManager, WorkingContext.DlcManager);
        }

        /// <summary>
        /// The container of the object for the GUID (compared ignoring case, as 036's copy helper does): the containers
        /// link their object through IdentContainerInverse.
        /// </summary>
        private static ICoreObject FindIdentContainer(ICoreObject contextObject, string contextProviderGuid)
        {
            using (ICoreObjectCollection containers = contextObject.GetLinkedObjects(IdentContainerData.IdentContainerInverse, GetLinkedObjectsFlags.GetReferencingObjects))
            {
                return containers.Cast<ICoreObject>().FirstOrDefault(c => c.IsTypeOf(IdentContainerData.FullName)
                    && string.Equals(c.GetAttributeSet<IIdentContainerData>().ContextProviderGuid, contextProviderGuid, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static Workflow.IdentManager CreateIdentManager(ICoreObject identContainer)
        {
            IWorkingContext workingContext = identContainer.GetWorkingContext();
            var context = new IdentManagerContextInternalFactory().GetIdentManagerContextInternal_FromCoreObject(identContainer);
            var tagService = TagServiceEncapsulatingModule.Create(workingContext, context.Target, (TagServiceEncapsulatingModule.ITagContextProvider)context);
            var alarmService = AlarmSubsystem.Create(new AlarmContainer(workingContext), context.Target);
            var services = new BIMContainer(context, tagService, alarmService, workingContext);
            return new Workflow.IdentManager(identContainer, () => services);
        }
    }
}
