/*
 * Reports whether an IECPL object is consistent and compiled. The object must be valid according
 * to its services, and its make state must exist and have make level None. That make state is
 * looked up by object id from a provider resolved under a fixed name. The entity-id factory and
 * the provider are resolved on first use and then cached.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DOL
{
	internal class StructureItemStateForIecplObjects : IStructureItemState
	{
		/// <summary>
		/// Supplies the object's working context, validity and id; StructureItemStateProvider
		/// implements it over a core object.
		/// </summary>
		internal interface IServices
		{
			IWorkingContext WorkingContext { get; }
			bool IsIecplObjectValid { get; }
			byte[] ObjectId { get; }
		}
		private readonly IServices m_Service;
		private IDomainEntityIdFactory m_DomainEntityIdFactory;
		private IDomainObjectProvider m_SplMakeStateProvider;
		private IWorkingContext WorkingContext
		{
			get { return m_Service.WorkingContext; }
		}

		private IDomainEntityIdFactory DomainEntityIdFactory
		{
			get { return m_DomainEntityIdFactory ?? (m_DomainEntityIdFactory = WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>()); }
		}

		private IDomainObjectProvider SplMakeStateProvider
		{
			get { return m_SplMakeStateProvider ?? (m_SplMakeStateProvider = WorkingContext.DlcResolver.Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc")); }
		}

		bool IStructureItemState.IsFeatureEnabled
		{
			// Always throws NotSupportedException.
			get { throw new NotSupportedException("This property is not supported anymore"); }
		}

		public StructureItemStateForIecplObjects(IServices service)
		{
			m_Service = service ?? throw new ArgumentNullException(nameof(service));
		}

		bool IStructureItemState.IsConsistentAndCompiled()
		{
			if (!m_Service.IsIecplObjectValid)
				return false;

			// The entity id is built with the same name under which the provider is resolved.
			var splMakeState = GetSplMakeStateDomainObject(m_Service.ObjectId);
			if (splMakeState == null)
				return false;

			return IsCompiled(splMakeState.MakeLevel);
		}

		private ISplMakeState GetSplMakeStateDomainObject(Byte[] objectId)
		{
			var domainEntityId = DomainEntityIdFactory.Create(WorkingContext, "Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", objectId);
			return SplMakeStateProvider.TryGet(typeof(ISplMakeState), domainEntityId) as ISplMakeState;
		}

		/// <summary>
		/// Only SplMakeLevel.None counts as compiled; any other level, even a single flag, returns
		/// false.
		/// </summary>
		private static bool IsCompiled(SplMakeLevel splMakeLevel)
		{
			if (splMakeLevel != SplMakeLevel.None)
				return false;

			return true;
		}
	}
}
