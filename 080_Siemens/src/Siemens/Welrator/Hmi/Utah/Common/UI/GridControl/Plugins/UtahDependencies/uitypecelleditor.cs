/*
 * Edits a cell by hosting a UITypeControl in the grid's edit control, bound to the cell content's
 * ReferringObject and MemberName. DoEdit creates the control, copies ShowValue, EditEnabled,
 * CustomUITypeEditor, font and colours into it, wires its events, then calls the
 * DoInitializeComponents hook. Drop-down open and close events are passed to the nearest
 * UITypeControlBase around the grid, or to a TemplateUIEditorHost when there is none.
 * OnEditTerminated unhooks most handlers but leaves WorkDoneReadyToDispose hooked, so the control
 * can later report that it may be removed and disposed. The UITypeControl property reports a
 * disposed control as null, which most methods rely on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies
{
	/// <summary>
	/// Uses UI values as edit values.
	/// Creates Edit Box with Drop Down support.
	/// </summary>
	public class UITypeCellEditor : CellEditor, IDisposable
	{
		private UITypeControl.UITypeControl uiTypeControl;
		/// <summary>
		/// Copied to the control at each edit, so a change takes effect from the next DoEdit.
		/// </summary>
		private bool showValue = true;
		private bool editEnabled = true;
		/// <summary>
		/// An empty string is passed to the control when no custom editor name is set.
		/// </summary>
		private string customUITypeEditor = String.Empty;
		private IContext context;
		private Type protoType;
		private string memberName;
		private bool inOnEditTerminated;
		private bool inProcessKey;

		#region Contructors
		/// <summary>
		/// Constructor
		/// </summary>
		public UITypeCellEditor(IContext context) : base ()
		{
			InitBase(context, null, null);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public UITypeCellEditor(IContext context, System.Type prototype, string memberName) : base ()
		{
			InitBase(context, prototype, memberName);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public UITypeCellEditor(IContext context, object prototype, string memberName) : base ()
		{
			System.Type objType = null;
			if (prototype != null)
			{
				objType = prototype.GetType();
			}

			InitBase(context, objType, memberName);
		}
		#endregion

		#region Properties

		/// <summary>
		/// If show value is true, it will set UITypeControl.ShowValue to true.
		/// </summary>
		public bool ShowValue
		{
			get { return showValue; }
			set { showValue = value; }
		}

		/// <summary>
		/// Determines if the edit button is always shown enabled.
		/// </summary>
		public bool EditEnabled
		{
			get { return editEnabled; }
			set { editEnabled = value; }
		}

		public string CustomUITypeEditor
		{
			get { return customUITypeEditor; }
			set { customUITypeEditor = value;}
		}

		/// <summary>
		/// Constant false here; nothing in this class changes it.
		/// </summary>
		public bool ExternalTransactionRequired
		{
			get { return false; }
		}
		#endregion

		#region Overridden Methods of CellEditor
		/// <summary>
		/// Paint the edit box
		/// Add required event handlers. 
		/// </summary> 
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void DoEdit(object sender, CellEditEventArgs e)
		{
			base.DoEdit(sender, e);

			// Order matters: the control must exist before InitializeuiTypeControl sets it up.
			// DoInitializeComponents runs last, so a subclass can override the copied settings.
			InitializeComponents();
			InitializeuiTypeControl();

			// Do additional controls settings
			DoInitializeComponents();

			// Uses the property rather than the field, so a control already disposed is treated as
			// absent.
			if (this.UITypeControl != null)
			{
				e.EditControl.SuspendLayout();

				Rectangle rect = e.EditControl.ClientRectangle; 
				UITypeControl.SetBounds(rect.Left, rect.Top, rect.Width, rect.Height);
	
				e.EditControl.Controls.Add( UITypeControl );

				e.EditControl.ResumeLayout(false);	

				UITypeControl.OnEdit(AssociatedCell.CellData.Content.ReferringObject,
					new object [] {AssociatedCell.CellData.Content.ReferringObject},
					AssociatedCell.CellData.Content.MemberName,
					context);
				UITypeControl.FocusComponent();

				// Advanced mode opens the control's editor button right away. The mode is reset
				// first, so later edits start in Normal mode.
				if (EditMode == EditModes.Advance)
				{
					EditMode = EditModes.Normal;
					UITypeControl.DoButtonClick();
				}
			}
		}

		/// <summary>
		/// Derived class should override this method to clean up communication.
		/// </summary>
		public override void OnEditTerminated()
		{
			// The flag blocks the nested call made when the control raises EditTerminated while
			// this method runs. The try/finally clears the flag even if termination throws.
			if (inOnEditTerminated != true)
			{
				// Clean up event handlers
				if (uiTypeControl != null)
				{
					// WorkDoneReadyToDispose is deliberately left hooked, so
					// OnWorkDoneReadyToDispose can still dispose the control after editing ends.
					uiTypeControl.DropDownHolderOpened -= this.OnDropDownHolderOpened;
					uiTypeControl.DropDownHolderClosed -= this.OnDropDownHolderClosed;
					uiTypeControl.KeyDown -= this.Common_KeyPress;
					uiTypeControl.EditTerminated -= this.DoEditTerminated;
				}

				inOnEditTerminated = true;

				try
				{
					if (UITypeControl != null)
					{
						UITypeControl.OnEditTerminated();
					}

					base.OnEditTerminated();
				}
				finally
				{
					inOnEditTerminated = false;
				}
			}
		}

		protected override void ProcessKey(KeyPressEventArgs args)
		{
			// ProcessKey and ProcessMouseClick share the inProcessKey flag, so while one is being
			// forwarded to the control the other is ignored.
			if (inProcessKey != true)
			{
				inProcessKey = true;
				try
				{
					if (UITypeControl != null)
					{
						UITypeControl.ProcessKey(args);
					}
				}
				finally
				{
					inProcessKey = false;
				}
			}
		}

		protected override void ProcessMouseClick(MouseEventArgs args)
		{
			if (inProcessKey != true)
			{
				inProcessKey = true;
				try
				{
					if (UITypeControl != null)
					{
						UITypeControl.ProcessMouseClick(args);
					}
				}
				finally
				{
					inProcessKey = false;
				}
			}
		}
		#endregion

		#region Form Events

		/// <summary>
		/// Terminates the editing when the control reports it is done.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void DoEditTerminated(object sender, EventArgs e)
		{
			OnEditTerminated();
		}

		/// <summary>
		/// Runs when the control reports it is finished. It unhooks this handler, takes the control
		/// out of the edit control and any other parent, disposes it and clears the field.
		/// </summary>
		protected void OnWorkDoneReadyToDispose(object sender, System.EventArgs e)
		{
			try
			{		
				if (uiTypeControl != null)
				{
					uiTypeControl.WorkDoneReadyToDispose -= this.OnWorkDoneReadyToDispose;
				
					// cleanup cell edit control
					if (this.editArguments != null && this.editArguments.EditControl != null)
					{
						// Contains also matches nested children, while Controls.Remove acts only
						// on direct children; the parent check below covers a control nested
						// deeper.
						if (this.editArguments.EditControl.Contains(UITypeControl))
							this.editArguments.EditControl.Controls.Remove(UITypeControl);

						// Focus moves to the edit control first, so it is not left on a control
						// about to be disposed.
						if (uiTypeControl.ContainsFocus)
							this.editArguments.EditControl.Focus();
					}

					// cleanup uiTypeControl
					if (!uiTypeControl.IsDisposed)
					{
						Control parent = uiTypeControl.Parent;

						// assure that control is also removed from its parent
						if (parent != null && parent.Controls.Contains(uiTypeControl))
							parent.Controls.Remove(uiTypeControl);

						uiTypeControl.Dispose();

					}
					// Cleared even when the control was already disposed, so later calls find no
					// control.
					this.uiTypeControl = null;

				}
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (StackOverflowException)
			{
				throw;
			}
			
			catch (System.Exception eve )
			{	
				ErrorService.AddMessageToLogFile(this, eve);
			}
		}

		#endregion
	
		#region Protected Methods
		
		protected virtual UITypeControl.UITypeControl CreateUITypeControl()
		{
			return new UITypeControl.UITypeControl();
		}

		/// <summary>The nearest control of the type among the grid and its parents; null for none.</summary>
		private static T GetParentControl<T>(object grid) where T : System.Windows.Forms.Control
		{
			System.Windows.Forms.Control control = grid as System.Windows.Forms.Control;
			while (control != null && !(control is T))
			{
				control = control.Parent;
			}
			return control as T;
		}

		/// <summary>
		/// A UITypeControlBase around the grid takes precedence, and the TemplateUIEditorHost is
		/// notified only when there is none. With neither, the event is dropped.
		/// </summary>
		protected virtual void OnDropDownHolderOpened(object sender, System.EventArgs e)
		{
			UITypeControlBase parentControl = GetParentControl<UITypeControlBase>(this.AssociatedGrid);
			if (parentControl != null)
			{
				parentControl.HandleDropDownHolderOpened();
			}

			else
			{
				// Get TemplateUIEditorHost instance
				TemplateUIEditorHost host =
					GetParentControl<TemplateUIEditorHost>(this.AssociatedGrid);

				if (host != null)
					host.OnDropDownHolderOpened(sender, e);
			}
		}

		protected virtual void OnDropDownHolderClosed(object sender, System.EventArgs e)
		{
			UITypeControlBase parentControl =
				GetParentControl<UITypeControlBase>(this.AssociatedGrid);
			if (parentControl != null)
			{
				parentControl.HandleDropDownHolderClosed();
			}
			else
			{
				// Get TemplateUIEditorHost instance
				TemplateUIEditorHost host =
					GetParentControl<TemplateUIEditorHost>(this.AssociatedGrid);

				if (host != null)
					host.OnDropDownHolderClosed(sender, e);
			}
		}

		#endregion

		#region Private Methods

		private void InitBase(IContext context, Type prototype, string memberName)
		{
			this.context = context;
			this.protoType = prototype;
			this.memberName = memberName;
		}

		/// <summary>
		/// A subclass that overrides this must assign uiTypeControl, because
		/// InitializeuiTypeControl dereferences it right after this call.
		/// </summary>
		protected virtual void InitializeComponents()
		{
			uiTypeControl = new UITypeControl.UITypeControl();
		}

		/// <summary>
		/// Copies this editor's settings into the control and subscribes the handlers that
		/// OnEditTerminated and OnWorkDoneReadyToDispose later remove.
		/// </summary>
		private void InitializeuiTypeControl()
		{
			uiTypeControl.ShowValue = ShowValue;
			uiTypeControl.EditEnabled = EditEnabled;
			uiTypeControl.CustomUITypeEditor = CustomUITypeEditor;

			uiTypeControl.Font = this.Font;
			uiTypeControl.BackColor = this.BackColor;
			uiTypeControl.ForeColor = this.ForeColor;

			uiTypeControl.DropDownHolderOpened += this.OnDropDownHolderOpened;
			uiTypeControl.DropDownHolderClosed += this.OnDropDownHolderClosed;

			uiTypeControl.KeyDown += this.Common_KeyPress;
			uiTypeControl.EditTerminated += this.DoEditTerminated;
			uiTypeControl.WorkDoneReadyToDispose += this.OnWorkDoneReadyToDispose;
		}

		#endregion

		/// <summary>
		/// Empty extension point, called after the control is created and configured but before it
		/// is added and bound.
		/// </summary>
		protected virtual void DoInitializeComponents()
		{
		}

		protected UITypeControl.UITypeControl UITypeControl
		{
			get
			{
				// Returns null for a disposed control, so callers never touch it. The setter
				// stores the value as given.
				UITypeControl.UITypeControl retValue = uiTypeControl;
				if ((uiTypeControl != null) && uiTypeControl.IsDisposed)
				{
					retValue = null;
				}

				return retValue;
			}
			set
			{
				uiTypeControl = value;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Disposes a live control and drops the grid and cell references.
		/// </summary>
		public virtual void Dispose()
		{
			if (UITypeControl != null)
			{
				UITypeControl.Dispose();
				uiTypeControl = null;
			}

			AssociatedGrid = null;
			AssociatedCell = null;
		}

		#endregion
	}
}
