using System;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The base of the snap-ins: attached to a context, a snap-in registers the types it is
	/// responsible for, creates its resources (menus, tool bars, frames), hooks its events and then
	/// handles the commands routed to it. Names, icons and visibility of its types can be given by
	/// overriding.
	/// </summary>
	public abstract partial class SnapInBase : ISnapIn, ILoadable
	{
		protected SnapInBase()
		{
		}

		public IContext Context { get; private set; }

		protected ISnapInHost SnapInHost
		{
			get { return this.Context?.GetService(typeof(ISnapInHost)) as ISnapInHost; }
		}

		/// <summary>An editor of the object opened (a hook for the snap-ins that track their editors).</summary>
		protected virtual void DoEditorCreated(HmiObjectHandle hmiObjectHandle)
		{
		}

		/// <summary>The editor of the object closed.</summary>
		protected virtual void DoEditorClosed(HmiObjectHandle hmiObjectHandle)
		{
		}

		protected IResourceManager ResourceManager
		{
			get { return this.Context?.GetService(typeof(IResourceManager)) as IResourceManager; }
		}

		protected Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager EventManager
		{
			get { return this.Context?.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager)) as Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager; }
		}

		public bool Attach(IContext context)
		{
			this.Context = context;
			if (!this.DoAttach())
			{
				return false;
			}
			this.DoSetTypeResponsibility();
			this.DoCreateResources();
			this.DoHookEvents();
			return true;
		}

		public void PostAttach()
		{
			this.DoPostAttach();
		}

		public PreDetachResult PreDetach(bool canCloseQuery)
		{
			return this.DoPreDetach(canCloseQuery);
		}

		public void Detach()
		{
			this.DoDetach();
			this.Context = null;
		}

		/// <summary>Handles a command routed to the snap-in; true when it was handled.</summary>
		public bool OnCommand(object sender, CommandArgs args)
		{
			return this.DoCommand(sender, args);
		}

		protected virtual bool DoAttach()
		{
			return true;
		}

		protected virtual void DoSetTypeResponsibility()
		{
		}

		protected virtual void DoCreateResources()
		{
		}

		protected virtual void DoHookEvents()
		{
		}

		protected virtual void DoPostAttach()
		{
		}

		protected virtual PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			return PreDetachResult.OK;
		}

		protected virtual void DoDetach()
		{
		}

		protected virtual bool DoCommand(object sender, CommandArgs commandArgs)
		{
			return false;
		}

		public virtual string GetInternationalName(Type hmiType, NameCases requestedCase)
		{
			return hmiType?.Name;
		}

		/// <summary>The name of the type, given its system name: the system name unless a snap-in names it otherwise.</summary>
		public virtual string GetInternationalName(string systemName, Type hmiType, NameCases requestedCase)
		{
			return string.IsNullOrEmpty(systemName) ? this.GetInternationalName(hmiType, requestedCase) : systemName;
		}

		public virtual int GetTreeLevel(IHmiObject requestedHmiObject)
		{
			return 0;
		}

		public virtual bool IsVisible(Type hmiType, VisibleCases requestedCase)
		{
			return true;
		}

		public virtual Icon GetIcon(IconTypes requestedIcon, Type hmiType)
		{
			return null;
		}

		public virtual Icon GetIcon(IconTypes requestedIcon, IHmiObject requestedHmiObject)
		{
			return this.GetIcon(requestedIcon, requestedHmiObject?.HmiType);
		}
	}
}
