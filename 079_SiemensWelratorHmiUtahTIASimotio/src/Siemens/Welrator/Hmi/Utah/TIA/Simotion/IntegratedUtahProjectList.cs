using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Simotion.UtahSnapIn;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The HMI projects opened in the workbench project, the one that is active, and what they share:
	/// the host of the object managers, the folder manager and the snap-in host.
	/// </summary>
	public class IntegratedUtahProjectList : ArrayList
	{
		private readonly IManagerHost managerHost;
		private readonly IHmiObjects folderManager;
		private readonly IOEMSnapInHost snapInHost;
		private IntegratedUtahProject activeHmiProject;

		public IntegratedUtahProjectList(IManagerHost managerHost, IHmiObjects folderManager, IOEMSnapInHost snapInHost)
		{
			this.managerHost = managerHost;
			this.folderManager = folderManager;
			this.snapInHost = snapInHost;
		}

		/// <summary>The active project; setting one that is not in the list adds it.</summary>
		public IntegratedUtahProject ActiveHmiProject
		{
			get { return this.activeHmiProject; }
			set
			{
				if (value != null && !this.Contains(value))
					this.Add(value);
				this.activeHmiProject = value;
			}
		}

		public IManagerHost ManagerHost
		{
			get { return this.managerHost; }
		}

		/// <summary>The manager of the HMI folders.</summary>
		public IHmiObjects FolderManager
		{
			get { return this.folderManager; }
		}

		public IOEMSnapInHost SnapInHost
		{
			get { return this.snapInHost; }
		}

		/// <summary>The context of the active project; null while none is active.</summary>
		private IContext ActiveContext
		{
			get { return this.activeHmiProject != null ? this.activeHmiProject.ProjectContext : null; }
		}

		/// <summary>The command router of the active project.</summary>
		public Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter CommandRouter
		{
			get { return this.ActiveContext?.GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter)) as Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter; }
		}

		public Siemens.Welrator.Hmi.Utah.Common.Services.INameService NameService
		{
			get { return this.ActiveContext?.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.INameService)) as Siemens.Welrator.Hmi.Utah.Common.Services.INameService; }
		}

		public Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager EventManager
		{
			get { return this.ActiveContext?.GetService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager)) as Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager; }
		}

		/// <summary>The snap-in of the project type.</summary>
		public ISnapIn ProjectSnapIn
		{
			get { return this.snapInHost != null ? this.snapInHost[TypeResolver.Project] : null; }
		}

		/// <summary>Removing the active project leaves none active.</summary>
		public override void Remove(object obj)
		{
			base.Remove(obj);
			if (obj == this.activeHmiProject)
				this.activeHmiProject = null;
		}
	}
}
