namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
	using System;
	using System.Linq;
	using Siemens.Automation.FrameApplication;
	using Siemens.Welrator.PlcLanguages.Utilities;
	using Siemens.Automation.Basics;

	/// <summary>
	/// Wraps the first open tool window with a given id and exposes services from its view; derived
	/// proxies ask for typed services through GetService.
	/// </summary>
	internal abstract class ToolWindowProxy
	{
		private readonly IToolWindowService m_ToolWindowService;
		private readonly string m_ToolWindowId;
		private IServiceProvider m_ServiceProvider;

		/// <summary>
		/// Resolved on first use; a null result can be searched for again on later access,
		/// depending on LazyValue.
		/// </summary>
		private IServiceProvider ServiceProvider => LazyValue.Get(ref m_ServiceProvider, FindToolWindow);

		protected ToolWindowProxy( IToolWindowService toolWindowService, string toolWindowId )
		{
			if( toolWindowService == null )
				throw new ArgumentNullException(nameof(toolWindowService));
			if( toolWindowId == null )
				throw new ArgumentNullException(nameof(toolWindowId));

			m_ToolWindowService = toolWindowService;
			m_ToolWindowId = toolWindowId;
		}

		protected T GetService<T>()
		{
			// Returns default(T) when no open tool window with this id offers a service provider.
			return ServiceProvider != null ? ServiceProvider.GetService<T>() : default(T);
		}


		private IServiceProvider FindToolWindow()
		{
			IViewFrame[] foundToolWindows = m_ToolWindowService.FindToolWindows( m_ToolWindowId );
			// Takes the first view that implements IServiceProvider, skipping views that do not.
			return foundToolWindows.Select( a => a.View ).OfType<IServiceProvider>().FirstOrDefault();
		}

	}
}
