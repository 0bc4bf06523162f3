using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using MCOEMWorkbenchLib;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The HMI snap-in of the motion-control workbench: it holds the workbench host, the integration's
	/// parts (tree handler, projects, frames) and the HMI object menus it registered, and passes the
	/// HMI commands of the project navigator to the active project's command router.
	/// The workbench's object server (object ids, names, types, S7 object descriptions) is not in this
	/// tree; its queries throw.
	/// </summary>
	public class UtahSnapIn : IOEMSimotion
	{
		/// <summary>
		/// The workbench object type of a project (<see cref="IOEMSimotionIntegration.GetGUIDForType"/>;
		/// 6 to 8 are the library, watch table and single drive). The number is this file's own.
		/// </summary>
		public const uint OEM_TYPE_PROJECT = 1u;

		/// <summary>The HMI object menus registered with the workbench (4: insert HMI screens).</summary>
		public UMCMenuTemplate[] oemhmiObjectMenues;

		/// <summary>Text of the HMI entry of the workbench's main menu and of the HMI project node.</summary>
		public string mainMenuHmiText = "";

		/// <summary>Text of the "load to target device" entry of a device's context menu.</summary>
		public string loadTargetDevice = "";

		private readonly IMCOEM_SnapInHost snapInHost;
		private readonly IMCOEM_SnapInHostInstall snapInHostInstall;
		private readonly IOEMSimotionIntegration simotionIntegration;
		private CultureInfo currentSimotionLanguage = CultureInfo.CurrentUICulture;
		private int dirty;

		public UtahSnapIn(IMCOEM_SnapInHost snapInHost, IMCOEM_SnapInHostInstall snapInHostInstall,
			IOEMSimotionIntegration simotionIntegration)
		{
			this.snapInHost = snapInHost;
			this.snapInHostInstall = snapInHostInstall;
			this.simotionIntegration = simotionIntegration;
			this.oemhmiObjectMenues = new UMCMenuTemplate[5];
			for (int i = 0; i < this.oemhmiObjectMenues.Length; i++)
			{
				this.oemhmiObjectMenues[i] = new UMCMenuTemplate();
			}
			this.mainMenuHmiText = this.ReadTextFromResource("MainMenuHmiText") ?? "";
			this.loadTargetDevice = this.ReadTextFromResource("LoadTargetDevice") ?? "";
		}

		public TreeHandler TreeHandler
		{
			get { return this.simotionIntegration.TreeHandler as TreeHandler; }
		}

		/// <summary>A text of the snap-in's resources in the workbench's language (null when there is none).</summary>
		public string ReadTextFromResource(string name)
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(this.GetType().FullName, this.GetType().Assembly);
			try
			{
				return resources.GetString(name, this.currentSimotionLanguage);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}

		/// <summary>Whether the workbench enables the menu entry.</summary>
		public bool OEMGetMenuState(UMCMenuTemplate menuTemplate)
		{
			return menuTemplate != null && menuTemplate.Enabled;
		}

		/// <summary>Passes an HMI command (e.g. "Edit.Copy") to the active project's command router.</summary>
		public bool ProcessUtahCommand(string commandId, string argument)
		{
			ICommandRouter commandRouter = this.simotionIntegration.IntegratedUtahProjects.CommandRouter;
			if (commandRouter == null)
			{
				return false;
			}
			return commandRouter.DispatchCommand(this, new CommandArgs(commandId, argument));
		}

		/// <summary>Closes the editors the workbench shows in its wrappers.</summary>
		public void CloseAllWrappers()
		{
			ArrayList frames = (this.simotionIntegration.EditFrameGenerator as IFrameGeneratorEx)?.AllFrames;
			if (frames == null)
			{
				return;
			}
			foreach (object frame in new ArrayList(frames))
			{
				(frame as System.Windows.Forms.Control)?.Dispose();
			}
		}

		/// <summary>Closes the HMI project after its last device was deleted.</summary>
		public void DeleteCurrentHmiProject()
		{
			this.CloseAllWrappers();
			IntegratedUtahProjectList projects = this.simotionIntegration.IntegratedUtahProjects;
			if (projects.ActiveHmiProject != null)
			{
				projects.Remove(projects.ActiveHmiProject);
			}
		}

		#region IOEMSimotion

		public IMCOEM_SnapInHost OEMSnapInHost
		{
			get { return this.snapInHost; }
		}

		public IMCOEM_SnapInHostInstall OEMSnapInHostInstall
		{
			get { return this.snapInHostInstall; }
		}

		public object ProjectPtr
		{
			get
			{
				object project = null;
				this.snapInHost.GetProject(ref project);
				return project;
			}
		}

		public CultureInfo CurrentSimotionLanguage
		{
			get { return this.currentSimotionLanguage; }
		}

		public bool HasProjectNavigatorFocus
		{
			get
			{
				object activeSnapIn = null;
				this.snapInHost.GetActiveSnapIn(ref activeSnapIn);
				return activeSnapIn == this;
			}
		}

		public Guid[] GetBasisESInstances(uint kind)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public string GetObjectName(Guid id)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public Guid GetTypeId(Guid objectId)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public BasisESTypeInfo GetBasisESTypeInfo(Guid typeId)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public BasisESTypeInfo[] GetBasisESTypeInfos(uint kind)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public MCOEMBasisESLib.S7OD GetS7OD(Guid id)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public void GetSelectedObjectRaw(out Guid projectId, out Guid managerId)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		public int Dirty
		{
			get { return this.dirty; }
			set { this.dirty = value; }
		}

		public void SetTypeResponsibility(Guid typeId, Guid parentTypeId, string enhancedHmiType,
			System.Drawing.Icon closedIcon, System.Drawing.Icon openIcon,
			System.Drawing.Icon overlayIcon, System.Drawing.Icon openOverlayIcon,
			uint flags, bool isDeviceFolder)
		{
			throw new NotSupportedException("The workbench's object server is not here.");
		}

		#endregion
	}
}
