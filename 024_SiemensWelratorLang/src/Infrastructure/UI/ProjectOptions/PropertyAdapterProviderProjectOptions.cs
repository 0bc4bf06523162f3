/*
 * Maps two fixed property names to adapters for project options from the option provider resolved
 * at attach time. Names are compared case-insensitively, and any other name yields null. Each
 * request loads the command processor and builds a new adapter, so Attach must have run first. The
 * later lifecycle hooks do nothing.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions;

namespace Siemens.Welrator.Lang.Infrastructure.UI.ProjectOptions
{
	internal sealed class PropertyAdapterProviderProjectOptions : IDlc, IGenericPropertyAdapterProvider
	{
		private IWorkingContext m_WorkingContext;
		private IProjectOptionProvider m_ProjectOptionProvider;

		#region IGenericPropertyAdapterProvider Implementation

		public IPropertyAdapter GetPropertyAdapter(string propertyName, IBrowsable browsable)
		{
			if (propertyName.Equals("Siemens.Simatic.Lang.BlockLogic.SimulationSupported", System.StringComparison.OrdinalIgnoreCase))
			{
				return Create(m_ProjectOptionProvider.SimulationSupported);
			}

			if (propertyName.Equals("Siemens.Simatic.Lang.Infrastructure.ProjectOptions.VirtualPlcSupported", System.StringComparison.OrdinalIgnoreCase))
			{
				return Create(m_ProjectOptionProvider.VirtualPlcSupported);
			}

			return null;
		}

		private IPropertyAdapter Create<T>(IProjectOption<T> projectOption)
		{
			// Loaded by name on each call rather than cached. The direct cast throws if the loaded
			// object is of another type.
			var commandProcessor =
				(ICommandProcessor) WorkingContext.DlcManager.Load(
					"Siemens.Automation.CommonServices.CommandProcessor", true);

			return new PropertyAdapterProjectOptions<T>(projectOption, commandProcessor, WorkingContext);
		}

		#endregion

		#region IDlc Implementation

		public bool Attach(IWorkingContext workingContext)
		{
			// A null context leaves the instance unattached and reports failure; WorkingContext
			// and the option provider then stay null.
			if (workingContext == null)
			{
				return false;
			}

			m_WorkingContext = workingContext;
			m_ProjectOptionProvider = m_WorkingContext.DlcResolver.Get<IProjectOptionProvider>();
			return true;
		}

		public void PostAttach()
		{
		}

		public void PreDetach()
		{
		}

		public void Detach()
		{
		}

		public IDlc Clone(IWorkingContext workingContext)
		{
			// The clone is attached to the given context and resolves its own option provider, so
			// it shares no fields with this instance.
			var clone = new PropertyAdapterProviderProjectOptions();
			clone.Attach(workingContext);
			return clone;
		}

		public PreDetachResults CanUnload => PreDetachResults.AllowDetach;

		public string ClassName => GetType().FullName;

		public IWorkingContext WorkingContext => m_WorkingContext;

		#endregion
	}
}
