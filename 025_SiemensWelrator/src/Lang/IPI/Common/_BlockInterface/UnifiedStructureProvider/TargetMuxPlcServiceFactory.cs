/*
 * Keeps one ITargetMuxPlcService per structure target in a static dictionary, so repeated requests
 * for the same target share one service. The service is created on the first request and dropped
 * when the target's core object reports that it was deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.Common._BlockInterface.UnifiedStructureProvider {
	internal static class TargetMuxPlcServiceFactory {
		internal static Dictionary<IStructureTarget, ITargetMuxPlcService> Services { get { return m_Services; } }

		public static ITargetMuxPlcService GetOrCreateService(IUnifiedStructureRoot structureRoot) {
			if(structureRoot == null) {
				throw new System.ArgumentNullException("structureRoot");
			}
			
			var target = structureRoot.Target;

			ITargetMuxPlcService service;
			if(m_Services.TryGetValue(target, out service)) 
				return service;

			// The target must implement IBusinessLogicObject or this cast throws; the deletion
			// handler is attached only once, when the service is first created.
			var coreEvents = ((IBusinessLogicObject)target).CoreObject as Automation.ObjectFrame.Events.ICoreObjectEvents;
			if (coreEvents != null)
				coreEvents.ObjectDeletedEvent += OnTargetDeleted;

			service = new TargetMuxPlcService(target);
			m_Services.Add(target, service);
			return service;
		}

		private static void OnTargetDeleted(object sender, CoreObjectEventArgs e) {
			var coreTarget = e.Object;
			if (coreTarget != null ) {
				((ICoreObjectEvents)coreTarget).ObjectDeletedEvent -= OnTargetDeleted;
				// The dictionary is keyed by target rather than by core object, so the entry is
				// found by a linear scan that compares core objects.
				var target = m_Services.Keys.FirstOrDefault(x => ((IBusinessLogicObject) x).CoreObject == coreTarget);
				if(target != null)
					m_Services.Remove(target);
			}
		}

		static Dictionary<IStructureTarget, ITargetMuxPlcService> m_Services = new Dictionary<IStructureTarget, ITargetMuxPlcService>();
	}
}
