using System;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Keeps the docking frames of the main window: creates them, docks them in panels of the main
	/// window's dock manager, keeps the floating frame forms, and moves the focus among them.
	/// </summary>
	public class FrameManager
	{
		/// <summary>The frame's resource manager (the ResourceManager of the frame application).</summary>
		internal readonly ResourceManager resourceManager;
		private readonly IResourceManager resources;
		internal readonly Form mainFrame;
		internal readonly IEventManager currentEventManager;
		private readonly DockManager dockManager;
		private readonly ArrayList listFrames = new ArrayList();
		private readonly ArrayList listCollections = new ArrayList();

		public FrameManager(IResourceManager resourceManager)
		{
			this.resources = resourceManager ?? throw new ArgumentNullException(nameof(resourceManager));
			this.resourceManager = resourceManager as ResourceManager;
			this.mainFrame = resourceManager.MainFrame;
			this.currentEventManager = resourceManager.Context?.GetService(typeof(IEventManager)) as IEventManager;
			this.dockManager = this.mainFrame != null ? new DockManager(this.mainFrame) : new DockManager();
		}

		/// <summary>The project's context; null while no project is open.</summary>
		public IContext ProjectContext
		{
			get { return this.resources.ProjectContext; }
		}

		/// <summary>True while no project is open (the edit manager's project state).</summary>
		public bool ProjectClosedFlag
		{
			get { return EditManager.ProjectClosed; }
		}

		public DockManager DockManager
		{
			get { return this.dockManager; }
		}

		/// <summary>The docking frames (FrameControl).</summary>
		public ArrayList ListFrames
		{
			get { return this.listFrames; }
		}

		/// <summary>The floating frame forms.</summary>
		public ArrayList ListCollections
		{
			get { return this.listCollections; }
		}

		/// <summary>Creates the frame of the resource; it gets its panel as its view is set.</summary>
		public FrameControl CreateDockingFrame(string resourceName, string descriptionFile)
		{
			FrameControl frame = new FrameControl(this, resourceName) { DescriptionFile = descriptionFile };
			this.listFrames.Add(frame);
			return frame;
		}

		/// <summary>Docks the frame in a new panel of the main window at the frame's docking side.</summary>
		public void DockNewControl(FrameControl frame)
		{
			if (frame.DockPanel == null)
			{
				DockPanel panel = this.dockManager.AddPanel(frame.DockingStyle);
				panel.ControlContainer.Controls.Add(frame);
				frame.DockPanel = panel;
			}
		}

		/// <summary>Gives the frame's panel the frame's text in the current language.</summary>
		public void CultureSwitchFrame(FrameControl frame)
		{
			if (frame.DockPanel != null)
			{
				frame.DockPanel.Text = frame.Text;
				frame.DockPanel.TabText = frame.Text;
			}
		}

		/// <summary>
		/// Stores the layout of the docking frames as the setting the frames are recreated from when
		/// the project opens: per frame its name, its kind ("3" while it slides in, auto-hidden), whether
		/// it is visible, its custom visible state and its snap-in.
		/// </summary>
		public void SaveLastLayout()
		{
			System.Text.StringBuilder xml = new System.Text.StringBuilder("<FrameLayout>");
			foreach (FrameControl frame in this.listFrames)
			{
				xml.Append("<FrameControl Name=\"").Append(System.Security.SecurityElement.Escape(frame.Name)).Append("\">")
					.Append("<TypeFrame>").Append(((IDockableFrame)frame).AutoHide ? "3" : "0").Append("</TypeFrame>")
					.Append("<VisibleFrame>").Append(frame.Visible ? "true" : "false").Append("</VisibleFrame>")
					.Append("<CustomVisibleState>").Append(frame.CustomVisibleState).Append("</CustomVisibleState>")
					.Append("<SnapInTypeName>").Append(System.Security.SecurityElement.Escape(frame.SnapInTypeName)).Append("</SnapInTypeName>")
					.Append("</FrameControl>");
			}
			xml.Append("</FrameLayout>");
			CachedSettingsHelper.SaveSetting(CustomizationTypes.NamedConnectionPIdDependent, ResourcesStringDefinitions.FrameLayout, xml.ToString(), this.ProjectContext);
		}

		/// <summary>Takes the active state from all frames (their panels lose the focus).</summary>
		public void DeactivateAllFrames()
		{
			foreach (FrameControl frame in this.listFrames)
			{
				frame.ActiveSlide = false;
			}
		}

		/// <summary>Checks the view menu entry of the frame that has the focus, and no other.</summary>
		public void UpdateSelectedViewMenuItem()
		{
			foreach (FrameControl frame in this.listFrames)
			{
				if (this.resources.GetCommandResource("ID." + frame.Name) is IMenuItemResource item)
				{
					item.Checked = frame.ContainsFocus;
				}
			}
		}
	}
}
