using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
	/// <summary>
	/// Short ways to the services of an HMI context (event manager, global selection and focus).
	/// </summary>
	public class HmiSimplifier
	{
		private readonly IContext context;
		private readonly HmiServices services;

		public HmiSimplifier(IContext context)
		{
			this.context = context;
			this.services = new HmiServices(this);
		}

		public IContext Context
		{
			get { return this.context; }
		}

		/// <summary>The context's services by name.</summary>
		public HmiServices Services
		{
			get { return this.services; }
		}

		/// <summary>The context's service of the type; null without a context or service.</summary>
		public object GetService(Type serviceType)
		{
			return this.context?.GetService(serviceType);
		}

		/// <summary>The services of the context, looked up on each access.</summary>
		public class HmiServices
		{
			private readonly HmiSimplifier simplifier;

			internal HmiServices(HmiSimplifier simplifier)
			{
				this.simplifier = simplifier;
			}

			public IEventManager EventManager
			{
				get { return this.simplifier.GetService(typeof(IEventManager)) as IEventManager; }
			}

			public IGlobalSelectionService GlobalSelectionService
			{
				get { return this.simplifier.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService; }
			}

			public IGlobalFocusService GlobalFocusService
			{
				get { return this.simplifier.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService; }
			}
		}
	}
}
