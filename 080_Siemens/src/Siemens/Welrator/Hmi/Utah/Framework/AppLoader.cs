using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Loads the application: it holds the application's context (and is its context creator
	/// service), and as the application ends it saves the settings and detaches the context.
	/// </summary>
	public class AppLoader : IContextCreator
	{
		private ServiceContainer context;

		public AppLoader(ServiceContainer context, bool firstStart)
		{
			this.context = context;
			this.FirstStart = firstStart;
			((IServiceContainer)context).AddService(typeof(IContextCreator), this);
		}

		/// <summary>True on the first start after the setup.</summary>
		public bool FirstStart { get; }

		/// <summary>Saves the customization settings and detaches the application's context.</summary>
		public void UnInitialize()
		{
			if (this.context == null)
			{
				return;
			}
			ICustomizationServiceManagment customization =
				((IContext)this.context).GetService(typeof(ICustomizationService)) as ICustomizationServiceManagment;
			if (customization != null)
			{
				customization.Save();
			}
			this.context.Detach();
			this.context = null;
		}
	}
}
