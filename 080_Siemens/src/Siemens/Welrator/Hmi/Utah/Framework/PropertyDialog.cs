using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Modal property dialog that hosts one PropertyView and acts as its own frame, view and
	/// service provider. The service container is created in the constructor and dropped after one
	/// DoModalDialog call, so each instance serves a single modal run.
	/// </summary>
	public class PropertyDialog : SimpleDialog, IPropertyDialog, IServiceProvider, IFrame, IControl, IResource, IView, IFocusControlCommandTarget
	{
		#region Data members

		PropertyView _propertyView;

		#endregion
		#region Constructor, destructor
		public PropertyDialog()
			: base ()
		{
            try
            {
                // Icon loading must not stop construction: any failure goes to
                // CheckRethrowGlobalExceptions and the dialog keeps the default icon.
                System.Resources.ResourceManager resources = 
                    new System.Resources.ResourceManager(typeof(PropertySnapIn));
                if (resources != null)
                {
                    Icon frameIcon = resources.GetObject("ID.PropertyFrame.Icon") as Icon;
                    // Called before the null check, so it must tolerate a missing icon resource.
                    FrameworkBugFix.UpdateIconSize(frameIcon);
                    if (frameIcon != null)
                    {
                        Icon = frameIcon;
                    }
                }
            }
            catch (Exception eGen)
            {
                PropertySnapIn.CheckRethrowGlobalExceptions(Assembly.GetExecutingAssembly(), eGen);
            }
			
			// Holds the IContext handed to DoModalDialog; GetService falls back to it for
			// everything except the types handled explicitly.
			_serviceContainer = new System.ComponentModel.Design.ServiceContainer();
			// owner must be set for modal dialog
			SetOwner();
        }
		#endregion

		#region IPropertyDialog Members

		/// <summary>
		/// Convenience overload with no multi-selection; the owner passed here takes precedence
		/// over the main frame found in the constructor.
		/// </summary>
		public DialogResult DoModalDialog(object selectedObject, 
            IContext context, IWin32Window owner)
		{
            return DoModalDialog(selectedObject, null, context, owner);
		}
		
		/// <summary>
		/// Do a modal dialog and return as result DialogResult.OK or DialogResult.Cancel.
		/// </summary>
		/// <param name="selectedObject"></param>
		/// <param name="context"></param>
		/// <returns>DialogResult.OK or DialogResult.Cancel</returns>
		public DialogResult DoModalDialog(object selectedObject, object[] selectedObjects,
			IContext context)
		{
			return DoModalDialog(selectedObject, selectedObjects, context, null);
		}

		/// <summary>
		/// Runs the modal loop for one selection and returns the result of dlg.Show. The static
		/// flag is set before the try and cleared in finally, so
		/// ObjectSupportsPropertyViewWithModalCheck reports false while any dialog is open, even if
		/// setup throws.
		/// </summary>
		public DialogResult DoModalDialog(object selectedObject, object[] selectedObjects,
            IContext context, IWin32Window owner)
		{
			IView activeViewSaved = null;
			DialogResult ret = DialogResult.Cancel;

			IDialog dlg = this;

			// AddService throws if IContext is already registered, so a second call on the same
			// instance fails here. The finally block also sets the container to null, so a second
			// call would fail with a null reference instead.
			_serviceContainer.AddService (typeof (IContext), context);
			s_modalDialogOpened = true;
			try
			{
				// The view is created once per instance and reused; only the selection, size and
				// caption are refreshed.
				if (_propertyView == null)
				{
					_propertyView = new PropertyView(this, true);
				}
				if (_propertyView != null)
				{
                    _propertyView.SetSelection(new SelectionHolder(selectedObject, selectedObjects));
                    
                    // set the Style property to ShowAsModal
                    dlg.Style = DialogStyle.Modal;

                    // adjust styles of view as needed for a property dialog
                    dlg.Buttons = DialogButtons.OK | DialogButtons.Cancel;
                    // Shrinks the view to three quarters of its current size, e.g. 800x600 becomes
                    // 600x450. Calling it again on the same view shrinks it again.
                    _propertyView.Size = new Size(_propertyView.Width * 3 / 4, _propertyView.Height * 3 / 4);
                    dlg.Add(this._propertyView);
                    
					// Caption is taken from the primary selected object only, not from the
					// selectedObjects array.
					this.Text = PropertyControl.GetPropertyViewCaption (selectedObject);

					// save active view as we will change it		
					activeViewSaved = GetActiveView (context);

					// Notify all interested listeners that a frame was selected.
					OnFrameSelected (selectedObject);

					// if we are called via global search service we don't have an owner set, so take
					// the owner passed in as parameter
					Owner = owner as Form;
					// The owner argument overrides the main frame set in the constructor. A
					// non-Form owner leaves Owner null, so the main frame is looked up again.
					if( Owner == null)
						SetOwner();
					// finally show the modal dialog.
					ret = dlg.Show(Owner);
				}
			}
			finally
			{
				// restore the active view
				RestoreActiveView (context, activeViewSaved);	
				// Cleared in finally so an exception during setup or Show cannot leave other
				// callers permanently blocked.
				s_modalDialogOpened = false;
				// After this the dialog answers only IFocusControlCommandTarget through
				// GetService.
				_serviceContainer = null;
			}
			return ret;
		}

		public DialogResult DoModalDialog(object selectedObject, IContext context)
		{
			return DoModalDialog(selectedObject, null, context);
		}


		/// <summary>
		/// Refuses while a modal property dialog is open, because the flag is static and shared by
		/// all instances and only one modal run is tracked.
		/// </summary>
		public bool ObjectSupportsPropertyViewWithModalCheck (object selectedObject, IContext contextSnapIn)
		{				
			if (s_modalDialogOpened == true)
				return false;
			else
				return ObjectSupportsPropertyView (selectedObject, contextSnapIn);
		}
		
		public bool ObjectSupportsPropertyView (object selectedObject, IContext contextSnapIn)
		{
			return PropertyView.ObjectSupportsPropertyView (selectedObject, contextSnapIn);
		}
		#endregion

		#region IFrame Members

		/// <summary>
		/// Intentionally empty: this frame always shows its own PropertyView.
		/// </summary>
		void IFrame.SetView(IView view)
		{
		}

		IView IFrame.AssociatedView
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IControl Members

		IControl IControl.Parent
		{
			get
			{
				return null;
			}

			set
			{
				// nop
			}
		}

		#endregion

		#region IResource Members

		string IResource.ID
		{
			get
			{
				return "PropertyDialog";
			}
		}

		ResourceType IResource.Type
		{
			get
			{
				return ResourceType.View;
			}
		}

		void IResource.Release()
		{
			// Nop
		}

		Type IResource.SnapInType
		{
			get
			{
				return null;
			}

			set
			{
				// Nop
			}
		}

		#endregion

		#region IView Members
		Control IView.Control
		{
			get
			{
				return _propertyView;
			}
		}

		ISnapIn IView.SnapIn
		{
			get
			{
				return null;
			}
		}
		IServiceProvider IView.ServiceProvider
		{
			get
			{
				return this;
			}
		}

		bool IView.CanClose()
		{
			return true;
		}

		bool IView.Close()
		{
			return true;
		}
		#endregion

		#region IFocusControlCommandTarget Members

		public Control StopRoutingControl
		{
			get
			{
                return _propertyView;
			}
		}

		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// IFocusControlCommandTarget resolves to this dialog. ISelectionService is never forwarded
		/// to the container, so callers always get null for it. Every other type is resolved from
		/// the container while a modal run is active.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			object serviceSpouse = null;
			if ((typeof(IFocusControlCommandTarget) == serviceType))
			{
				serviceSpouse = this;
			}
						
			// if nobody implemented the requested service, we have to hand it to the service container.
			else if ((typeof(ISelectionService) != serviceType) && (_serviceContainer != null))
			{
				serviceSpouse = _serviceContainer.GetService(serviceType);
			}
			
			return serviceSpouse;			
		}
		#endregion
		#region Protected members

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // The base dispose runs first; the view is released afterwards only if it was not
            // already disposed with the dialog's controls.
            base.Dispose(disposing);

			if(disposing)
			{
				if (_propertyView != null)
				{
					if (!_propertyView.IsDisposed)
					{
						// correctly dispose the control
						_propertyView.SetSelection (new SelectionHolder (null, null));
						_propertyView.Dispose();
					}    
					_propertyView = null;
				}
			}
		}

		#endregion
		#region Private members

        /// <summary>
        /// Uses the workbench main frame as owner. Without a frame service the owner stays unset.
        /// </summary>
        private void SetOwner()
        {
            // When parent is not a form, this dialog is of type ShowAsModal implemented 
            // as not owned. A bug in .net framework
            // causes the inner window of the dialog (the one containing tab control, borders, etc.)
            // not being disabled when shown modal.
            // Bug can be solved by making this dialog ours (owner parameter). 
            // So find the main window to be used as owner and set it.
			IWorkbenchFrame frame = UtahApplication.SnapinContext.GetService (
                typeof (IWorkbenchFrame)) as IWorkbenchFrame;

			if (frame != null)
			{
				Owner = frame.MainFrame;
			}
		}

		/// <summary>
		/// Get the view that is active before the modal property view is shown.
		/// </summary>
		/// <param name="context"></param>
		private IView GetActiveView (IContext context)
		{
			// Returns null when the context has no focus service, and RestoreActiveView then does
			// nothing.
			IGlobalFocusService globalFocus = context.GetService (typeof (IGlobalFocusService)) as IGlobalFocusService;
			if (globalFocus != null)
			{
				return globalFocus.ActiveView;
			}
			return null;
		}

		/// <summary>
		/// Restore the active view that was active when the modal property view was called.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="activeViewSaved"></param>
		private static void RestoreActiveView (IContext context, IView activeViewSaved)
		{
			// A saved view that is not also an IFrame is not restored, and no event is raised.
			if (activeViewSaved != null)
			{
				IFrame frame = activeViewSaved as IFrame;
				if (frame != null)
				{
					// Notify all interested listeners that a frame was selected.
					// This re-initializes the selection in the associated views.
					IEventManager eventMgr = context.GetService (typeof (IEventManager)) as IEventManager;
					if (eventMgr != null)
					{
						FrameSelectedEventArgs eventArgs = new FrameSelectedEventArgs (frame);
						eventMgr ["FrameSelectedEvent"].Targets.Invoke ((object) frame, eventArgs);
					}
				}
			}
		}
		
		/// <summary>
		/// Raise the FrameSelected global-events
		/// 
		/// Pseudo algorithm:
		/// 
		/// Check if selectedObject is an IHmiObject. If so, raise the global event
		/// with the property-view (this) as sender such that listeners may check
		/// if this object has an association to the currently selected object.
		/// </summary>
		/// <param name="selectedObject">The object for which the property dialog was opened</param>
		private void OnFrameSelected (object selectedObject)
		{
			// Non-IHmiObject selections raise no FrameSelected event, because only IHmiObject
			// exposes the context holding the event manager.
			IHmiObject hmiObject = selectedObject as IHmiObject;
			if (hmiObject != null)
			{
				IEventManager eventMgr = hmiObject.Context.GetService (typeof (IEventManager)) as IEventManager;
				if (eventMgr != null)
				{
					FrameSelectedEventArgs eventArgs = new FrameSelectedEventArgs (this);
					eventMgr ["FrameSelectedEvent"].Targets.Invoke (this, eventArgs);
				}
			}			
		}
		#endregion

		/// <summary>
		/// Static: shared across all PropertyDialog instances in the process.
		/// </summary>
		private static bool s_modalDialogOpened = false;
		private System.ComponentModel.Design.ServiceContainer _serviceContainer;

		#region IControl Members

		bool IControl.Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		event EventHandler IControl.VisibleChanged
		{
			add
			{
				base.VisibleChanged += value;
			}
			remove
			{
				base.VisibleChanged -= value;
			}
		}

		event EventHandler IControl.DockChanged
		{
			add
			{
				base.DockChanged += value;
			}
			remove
			{
				base.DockChanged -= value;
			}
		}

		event EventHandler IControl.ParentChanged
		{
			add
			{
				base.ParentChanged += value;
			}
			remove
			{
				base.ParentChanged -= value;
			}
		}

		#endregion

    }
}
