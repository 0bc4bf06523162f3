using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.FHwcn.Common;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
	/// <summary>
	/// Reports changes of
	/// <see cref="IFailsafeAccessControlExternalCallbackProvider"/>.
	/// For example, IDs of F-Resources are exchanged and should be re-set.
	/// </summary>
	internal class FailsafeHardwareChangedExternalEventSource : IFailsafeEventSourcePlugin
	{
		/// <summary>
		/// Guards Activate and Deactivate so each provider handler is added and removed exactly
		/// once, even on repeated calls.
		/// </summary>
		private bool m_Active;
		private readonly IWorkingContext m_WorkingContext;
		private readonly IChangedObjectInstantiationService m_ChangedObjectInstantiationService;

		private IEnumerable<IFailsafeAccessControlExternalCallbackProvider> m_AccessControlExternalCallbackProviders;

		/// <summary>
		/// Unique identifier of this Plugin
		/// </summary>
		public string UniqueIdentifier => "FailsafeHardwareChangedExternalEventSource";

		/// <summary>
		/// Providers are loaded on first use and the filtered sequence is cached; OfType drops
		/// loaded objects that do not implement the interface.
		/// </summary>
		private IEnumerable<IFailsafeAccessControlExternalCallbackProvider> ExternalAccessControlProviders => m_AccessControlExternalCallbackProviders ??
			(m_AccessControlExternalCallbackProviders =
				 m_WorkingContext.DlcManager.Load(new DlcLoadFilter { InterfaceIds = new[] { typeof(IFailsafeAccessControlExternalCallbackProvider).FullName } }).OfType
					 <IFailsafeAccessControlExternalCallbackProvider>());

		/// <summary>
		/// CTOR of FailsafeHardwareChangedExternalEventSource
		/// </summary>
		/// <param name="workingContext">an <see cref="IWorkingContext"/></param>
		/// <param name="changedObjectInstantiationService">an <see cref="IChangedObjectInstantiationService"/></param>
		internal FailsafeHardwareChangedExternalEventSource(IWorkingContext workingContext, IChangedObjectInstantiationService changedObjectInstantiationService)
		{
			m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
			m_ChangedObjectInstantiationService = changedObjectInstantiationService ?? throw new ArgumentNullException("changedObjectInstantiationService");
		}

		#region IFailsafeEventSourcePlugin Members

		/// <summary>
		/// Event to receive FailsafeInterfaceChanges
		/// </summary>
		public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

		/// <summary>
		/// Deactivates the event source plugin. It no longer propagates identified changes to the
		/// <see cref="ObjectChanged" /> event. If an event source is deactivated during an update of the model,
		/// <see cref="M:Siemens.Simatic.Safety.Tia.Common.EventHandling.Engine.IFailsafeEngine.UpdateModel" />, still
		/// identified changes can be notified to the
		/// <see cref="ObjectChanged" /> event but they are not further processed.
		/// </summary>
		public void Deactivate()
		{
			if (!m_Active)
				return;
			m_Active = false;
			// Removes the same handler added in Activate; without it the providers keep raising
			// notifications into this instance after deactivation.
			ExternalAccessControlProviders.ForEach(t => t.OnAccessControlRequired -= OnAccessControlRequiredByExternalSource);
		}

		/// <summary>
		/// Activates an event source plugin to broadcast identified changes to the
		/// <see cref="ObjectChanged" /> event. The event source plugin starts identifying changes.
		/// </summary>
		public void Activate()
		{
			if (m_Active)
				return;
			m_Active = true;
			ExternalAccessControlProviders.ForEach(t => t.OnAccessControlRequired += OnAccessControlRequiredByExternalSource);
		}

		/// <summary>
		/// No m_Active check here, because the handler is only attached while active.
		/// </summary>
		private void OnAccessControlRequiredByExternalSource(object sender, FailsafeAccessControlRequiredEventArgs eventArgs)
		{
			var objectChanged = ObjectChanged;
			// Copying the event first means a handler removed between the null check and the call
			// does not cause a null invocation; the provider is passed on as sender and the object
			// is identified only by its id.
			objectChanged?.Invoke(sender, new FailsafeObjectChangedEventArgs(new ChangedCoreObject(eventArgs.ObjectIdOfChangedObject, m_ChangedObjectInstantiationService)));
		}

		#endregion
	}
}
