using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
	/// <summary>
	/// User control with basic support for providing a context menu for the control.
	/// </summary>
	public class UserControlWithContextMenuSupport :
        Common.UI.Controls.UserControl,
        ICommandTarget
	{
		/// <summary>
		/// Context menu of the control.
		/// </summary>
		protected IContextMenuResource contextMenu;

		/// <summary>
		/// Service provider given on initialization.
		/// </summary>
		private IServiceProvider serviceProvider;

        /// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;
		
		/// <summary>
		/// Default ctor.
		/// </summary>
		public UserControlWithContextMenuSupport()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Command handling method.
		/// </summary>
		/// <param name="sender">Object raising event</param>
		/// <param name="cmdArgs">Command arguments</param>
		/// <returns>flag for command processed (true) or not (false)</returns>
		public bool OnCommand(object sender, CommandArgs cmdArgs)
		{			// dispatching context menu commands
			// Commands are handled only when they come from a menu item and this control or a
			// child has focus. Otherwise false is returned, so other command targets can take
			// them.
			IMenuItemResource mir = sender as IMenuItemResource;
			if (mir != null && this.ContainsFocus)
			{	// update commands
				// The literal update IDs equal TransformCommandIDToUpdateUiCommand of the plain
				// ID, so "Edit.Copy" plus ".UpdateCommandUI".
				if (cmdArgs.CommandID == "Edit.Copy.UpdateCommandUI")
				{
					this.DoCtxSetUiStateCopy(mir);
					return true;
				}
				else if (cmdArgs.CommandID == "Edit.Copy")
				{
					this.DoCtxCopy();
					return true;
				}
				else if (cmdArgs.CommandID == "Edit.Paste.UpdateCommandUI")
				{
					this.DoCtxSetUiStatePaste(mir);
					return true;
				}
				else if (cmdArgs.CommandID == "Edit.Paste")
				{
					this.DoCtxPaste();
					return true;
				}
				else if (cmdArgs.CommandID == UiSimplifier.TransformCommandIDToUpdateUiCommand("OnPrintViewID"))
				{
					this.DoCtxSetUiStatePrintSelection(mir);
					return true;
				}
				else if (cmdArgs.CommandID == "OnPrintViewID")
				{
					this.DoCtxPrintSelection();
					return true;
				}
				else if(cmdArgs.CommandID == UiSimplifier.TransformCommandIDToUpdateUiCommand("DoCrossReference"))
				{
					// Only the update state of "DoCrossReference" is handled here. The command
					// itself falls through to DoCtxOtherMenuCommand.
					this.DoCtxSetUiStateCrossReference(mir);
					return true;
				}
				// try any other commands
				if(this.DoCtxOtherMenuCommand(cmdArgs, sender as IMenuItemResource))
				{
					return true;
				}
				// Only the first child that implements ICommandTarget is asked, and its result is
				// returned as is. Later children are never consulted, even when it returns false.
				foreach(Control cntrl in this.Controls)
				{
					ICommandTarget cmdTgt = cntrl as ICommandTarget;
					if (cmdTgt != null)
					{
						return cmdTgt.OnCommand(sender, cmdArgs);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Occurs up release of the right mouse button, the result is that the context menu is shown.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Base handling runs first, so MouseUp subscribers see the event before the menu
			// opens.
			base.OnMouseUp (e);
			if (e.Button == MouseButtons.Right)
			{	// show context menu
				this.DoShowContextMenu(e);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (this.contextMenu != null)
				{
					// The popup handler is detached before Release. The field is then cleared, so
					// a repeated Dispose skips this block.
					contextMenu.PopupContextMenu -= new EventHandler(this.contextMenu_PopupContextMenu);
                    contextMenu.Release();
                    contextMenu = null;
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns the requested service.
		/// </summary>
		/// <param name="service">service type to retrieve</param>
		/// <returns>service object</returns>
		protected override object GetService(System.Type service)
		{
			// In design mode, services come from the site. At run time they come only from the
			// provider given to Initialize, so null is returned before Initialize.
			if (this.Site != null && this.Site.DesignMode)
			{
				return base.GetService (service);
			}
			else if (this.serviceProvider != null)
			{
				return this.serviceProvider.GetService(service);
			}
			return null;
		}
		/// <summary>
		/// Use this method to initialize your control instance.
		/// </summary>
		/// <param name="snapInContext">service provider used by the data editor framework</param>
		/// <remarks>AddIns and SnapIns use the same interfaces to access the framework</remarks>
		protected virtual void Initialize(IServiceProvider snapInContext)
		{
			// The provider is stored before the menu is wired, because the popup handler resolves
			// IResourceManager through GetService.
			this.serviceProvider = snapInContext;
			this.InitializeContextMenu();
		}
		/// <summary>
		/// Use this method to get your context menu registered to the context menu builder implementing the interface IContextMenuBuilder.
		/// </summary>
		protected virtual void InitializeContextMenu()
		{
			// A subclass has to assign contextMenu before this runs. Otherwise no popup handler is
			// attached and global items are never merged in.
			if (this.contextMenu!=null)
			{
				this.contextMenu.PopupContextMenu += new EventHandler(this.contextMenu_PopupContextMenu);
			}
		}
		/// <summary>
		/// This method is called when the right mouse button was released (up).
		/// </summary>
		/// <param name="e">Event arguments passed as mouse event.</param>
		/// <remarks>
		/// <para>
		/// Override this method if you need to modify the location of the context menu to be shown.
		/// </para>
		/// </remarks>
		protected virtual void DoShowContextMenu(MouseEventArgs e)
		{
			if (this.contextMenu != null)
			{
				// The mouse position arrives in client coordinates and is converted to screen
				// coordinates for the menu.
				this.contextMenu.Show(this, this.PointToScreen(new Point(e.X, e.Y)));
			}
		}
		/// <summary>
		/// Handling copy command.
		/// </summary>
		/// <param name="mir">the menu resource used if command is associated with a menu item</param>
		/// <remarks>Override this method to implement copy command behavior.</remarks>
		protected virtual void DoCtxSetUiStateCopy(IMenuItemResource mir)
		{
			// The default state leaves the item visible but disabled until a subclass overrides
			// this method.
			mir.Enabled = false;
			mir.Visible = true;
		}
		/// <summary>
		/// Handling copy command.
		/// </summary>
		/// <remarks>
		/// <para>Override this method to implement copy command behavior.</para>
		/// </remarks>
		protected virtual void DoCtxCopy()
		{}
		/// <summary>
		/// Handling cross-reference command.
		/// </summary>
		/// <param name="mir">the menu resource used if command is associated with a menu item</param>
		/// <remarks>Override this method to implement cross-reference command behavior.</remarks>
		protected virtual void DoCtxSetUiStateCrossReference(IMenuItemResource mir)
		{
			mir.Enabled = false;
			mir.Visible = true;
		}
		/// <summary>
		/// Handling paste command.
		/// </summary>
		/// <param name="mir">the menu resource used if command is associated with a menu item</param>
		/// <remarks>Override this method to implement paste command behavior.</remarks>
		protected virtual void DoCtxSetUiStatePaste(IMenuItemResource mir)
		{
			mir.Enabled = false;
			mir.Visible = true;
		}
		/// <summary>
		/// Handling paste command.
		/// </summary>
		protected virtual void DoCtxPaste()
		{}
		/// <summary>
		/// Handling delete command.
		/// </summary>
		/// <param name="mir">the menu resource used if command is associated with a menu item</param>
		/// <remarks>Override this method to implement delete command behavior.</remarks>
		protected virtual void DoCtxSetUiStateDelete(IMenuItemResource mir)
		{
			mir.Enabled = false;
			mir.Visible = true;
		}
		/// <summary>
		/// Handling print selection command.
		/// </summary>
		/// <param name="mir">the menu resource used if command is associated with a menu item</param>
		/// <remarks>Override this method to implement print selection command behavior.</remarks>
		protected virtual void DoCtxSetUiStatePrintSelection(IMenuItemResource mir)
		{
			mir.Enabled = false;
			mir.Visible = true;
		}
		/// <summary>
		/// Handling print selection command.
		/// </summary>
		/// <remarks>Override this method to implement print selection command behavior.</remarks>
		protected virtual void DoCtxPrintSelection()
		{}
		/// <summary>
		/// Handling menu command that is not handled in a specifc way by this base class.
		/// </summary>
		/// <param name="cmdArgs">the command args</param>
		/// <param name="mir">the menu resource used if command is associated with a menu item</param>
		/// <returns>true if the command was handled</returns>
		protected virtual bool DoCtxOtherMenuCommand(CommandArgs cmdArgs, IMenuItemResource mir)
		{
			return false;
		}
		// Context menu event handling
		private void contextMenu_PopupContextMenu(object sender, EventArgs e)
		{
			// Without a resource manager, the menu opens with its own items only. The snap-in type
			// passed is always ScreenModuleType.
			IResourceManager resMan = this.GetService(typeof(IResourceManager)) as IResourceManager;
			if (resMan != null)
			{
				UiSimplifier.ShowContextMenuWithGlobalMenuItems(
					resMan,
					this.contextMenu,
					Base.TypeResolver.ScreenModuleType
					);
			}
		}
		/// <summary>
		/// Required method for designer support.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
