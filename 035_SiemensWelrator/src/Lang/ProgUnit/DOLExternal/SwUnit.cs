using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Toolbox.IxsaLor;


namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
	/// <summary>
	/// Business Logic Factory for SwUnits.
	/// </summary>
	[PublicUse]
	public class SwUnit : ISwUnitServiceProvider
	{
		/// <summary>
		/// Lazily created shared provider; creation is unlocked, which only risks building a second
		/// stateless instance.
		/// </summary>
		static ISwUnitServiceProvider m_Instance;

		/// <summary>
		/// Checks whether the specified controller supports software units.
		/// </summary>
		/// <param name="s7ControllerTarget">The controller to check. The object has to be a <c>Target</c>.</param>
		/// <returns>Returns <c>true</c> if the specified controller supports software units.</returns>
		public static bool SupportsUnits(ICoreObject s7ControllerTarget)
		{
			return ServiceProvider.GetService<ISwUnitManager>(s7ControllerTarget) != null;
		}

		public static ISwUnitServiceProvider ServiceProvider
		{
			get { return m_Instance ?? (m_Instance = new SwUnit()); }
		}

		/// <summary>
		/// Finds the working context from the object itself or its services, and returns null
		/// instead of loading anything when the context is missing, detached or detaching.
		/// </summary>
		public T GetService<T>(ICoreObject coreObject) where T : class, ISwUnitBase
		{
			IWorkingContextProvider contextProvider = (coreObject as IWorkingContextProvider)
			                                          ?? coreObject.AccessService<IWorkingContextProvider>();
			IWorkingContext workingContext = contextProvider.WorkingContext;
			if (workingContext == null || workingContext.IsDetached || workingContext.IsDetaching)
			{
				return default(T);
			}
			// Loaded without the mandatory flag used elsewhere; if the factory is not an
			// ISwUnitServiceProvider the result is null rather than an exception.
			ISwUnitServiceProvider provider =
				workingContext.DlcManager.Load("Siemens.Simatic.Lang.ProgUnit.BusinessLogicFactories.ServiceFactory", false)
				      as ISwUnitServiceProvider;
			return provider == null ? default(T) : provider.GetService<T>(coreObject);
		}
	}
}
