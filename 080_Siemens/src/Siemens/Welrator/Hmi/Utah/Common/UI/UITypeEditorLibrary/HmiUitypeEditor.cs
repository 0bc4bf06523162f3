/*
 * Base for property editors that host an IHmiUITypeEditorControl as a drop-down or in a modal
 * dialog. EditValue stores the descriptor context and an IContext, and lets the EditorControl
 * getter create the control lazily through CreateEditorControl. It starts the control and shows it
 * according to editStyle. A change is copied into newValue through DoChangedValue. The control is
 * then ended, the context cleared and newValue returned. After Dispose, EditorControl returns
 * null, so EditValue hands back the incoming value.
 */
[assembly: System.CLSCompliant(false)]

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	/// <summary>
	/// Summary description for HmiUITypeEditor.
	/// </summary>
	public class HmiUITypeEditor : UITypeEditor, IUtahContext, IHmiUITypeEditor, IDisposable
	{
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected ITypeDescriptorContext typeContext;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected UITypeEditorEditStyle editStyle;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected string propertyName;
		/// <summary>
		/// Valid only during EditValue: SetContext fills it and ResetContext clears it.
		/// </summary>
		private IContext utahContext;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected IHmiUITypeEditorControl editorControl;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected BorderStyle borderStyle;
		/// <summary>
		/// Set by DoChangedValue. EditValue never clears it, so it stays true across edits until
		/// the Modified setter resets it.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected bool modified;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		protected object newValue;
		private bool bIsDisposed;		// Pattern - recursion protection
		private bool bIsDisposing;		// Pattern - recursion protection

		/// <summary>
		/// CTOR
		/// </summary>
		public HmiUITypeEditor()
		{
			typeContext = null;
			editStyle = UITypeEditorEditStyle.DropDown;
			editorControl = null;
			borderStyle = BorderStyle.FixedSingle;
			modified = false;
			newValue = null;
		}


		#region IDisposable

		// Pattern - see MSDN for more information.

		public void Dispose()
		{
			Dispose(true);
		}

		//Attention: Don't implement a destructor/finalizer on this class and call "Dispose" from there, 
		//because this class need not be deterministic destroyed!

		protected virtual void Dispose(bool bDisposing)
		{
			// Check to see if Dispose has already been called.
			if (!IsDisposed && !bIsDisposing)
			{
				// Protect against recursive Dispose calls
				bIsDisposing = true;

				// The finally marks the editor disposed even if disposing the control throws. From
				// then on EditorControl returns null.
				try
				{
					// If this is a call to Dispose,
					// dispose all managed resources.
					if (bDisposing && editorControl != null)
					{
						Control sc = editorControl as Control;
						if (!sc.IsDisposed)
						{
							((System.ComponentModel.Component)(sc)).Dispose();
							sc = null;
						}
						editorControl = null;
					}
				}
				finally
				{
					bIsDisposed = true;
					bIsDisposing = false;
				}
			}
		}

		public bool IsDisposed
		{
			get { return bIsDisposed; }
		}
		#endregion   //IDisposable interface


		public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
		{
			SetContext(typeContext, provider);
			newValue = value;

			// Reading EditorControl creates or recreates the control. The field check then catches
			// a null from CreateEditorControl, which is the default, or a disposed editor.
			if (this.EditorControl != null && editorControl != null)
			{
				if (provider != null)
				{
					IWindowsFormsEditorService svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
					if (svc != null)
					{
						editorControl.Start(this.typeContext, UtahContext, value);
						switch (editStyle)
						{
							case UITypeEditorEditStyle.DropDown:
								//the editor control act as DropDown box,
								//it must be a control
								svc.DropDownControl((Control)editorControl);
								// Value comparison: a control that returns an equal but new
								// object does not count as a change.
								if (!object.Equals(editorControl.Value, newValue))
								{
									this.DoChangedValue();
								}
								break;
							case UITypeEditorEditStyle.Modal:
								// A Form counts as a change only when it closes with OK.
								if (editorControl is Form)
								{
									//The editor control is a modal Form
									if (svc.ShowDialog((Form)editorControl) == DialogResult.OK)
									{
										this.DoChangedValue();
									}
								}
								else if (editorControl is Control)
								{
									//The editor control is a Control, open a Form to 
									//hold the editor control
									Control control = editorControl as Control;
									if(control != null)
									{
										using (Form form = new Form())
										{
											// Bare controls are hosted in a temporary 500 by 200
											// form.
											form.Size = new Size(500, 200);
											control.Dock = DockStyle.Fill;
											form.Controls.Add(control);
											control.Focus();
											svc.ShowDialog(form);
											// The dialog result is ignored here, so the control's
											// value is taken whether the user confirms or not.
											this.DoChangedValue();
											// Removing the control before the using block disposes
											// the form keeps the control alive for the next edit.
											form.Controls.Remove(control);
										}
									}
								}
								break;
						}
					}
				}
				// End runs whenever a control exists, even if no provider or editor service was
				// available and Start was never called.
				editorControl.End();
			}

			// newValue survives the reset and stays readable through Value after the edit.
			ResetContext();
			return newValue;
		}

		protected void SetContext(ITypeDescriptorContext context, IServiceProvider provider)
		{
			typeContext = context;
			if (provider != null)
			{
				IContext obj = provider.GetService(typeof(IContext)) as IContext;
				if (obj != null)
				{
					utahContext = obj;
				}
				else
				{
					// Used only when the provider has no IContext. If provider is null,
					// utahContext keeps whatever the UtahContext setter last stored.
					IComponent component = (typeContext != null) ? typeContext.Instance as IComponent : null;
					if (component != null)
					{
						IUtahSite site = component.Site as IUtahSite;
						if (site != null)
						{
							utahContext = site.HmiObject.Context;
						}
					}
				}
			}
		}

		protected void ResetContext()
		{
			typeContext = null;
			utahContext = null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The context is ignored; every property gets the configured style, DropDown by
			// default.
			return editStyle;
		}

		public UITypeEditorEditStyle EditStyle
		{
			get
			{
				return editStyle;
			}
			set
			{
				editStyle = value;
			}
		}

		public bool Modified
		{
			get
			{
				return modified;
			}
			set
			{
				modified = value;
			}
		}

		public object Value
		{
			get
			{
				return newValue;
			}
		}

		public string PropertyName
		{
			get
			{
				// The name is filled from the descriptor once and then cached. Outside EditValue
				// typeContext is null, so an unset name reads as null.
				if (this.propertyName == null || this.propertyName == string.Empty)
				{

					if (typeContext != null)
						this.propertyName = typeContext.PropertyDescriptor.Name;
				}
				return this.propertyName;
			}
			set
			{
				this.propertyName = value;
			}
		}

		protected virtual void DoChangedValue()
		{
			if (this.EditorControl != null && editorControl != null)
			{
				this.Modified = true;
				newValue = editorControl.Value;

				if (typeContext != null)
				{
					// Notifies the property grid's context so the owning component sees the
					// change.
					typeContext.OnComponentChanged();
				}
			}
		}

		protected virtual IHmiUITypeEditorControl CreateEditorControl()
		{
			// Returning null disables editing: EditValue then only returns the incoming value.
			return null;
		}

		#region IUtahContext Members

		public IContext UtahContext
		{
			get
			{
				return utahContext;
			}
			set
			{
				utahContext = value;
			}
		}

		#endregion

		#region IHmiUITypeEditor Members

		public IHmiUITypeEditorControl EditorControl
		{
			get
			{
				IHmiUITypeEditorControl retEditorControl = null;
				if (!IsDisposed)
				{
					// A disposed control is replaced by a fresh one, so the editor survives its
					// control being disposed elsewhere.
					if (editorControl == null || ((editorControl is Control) && ((Control)editorControl).IsDisposed))
					{
						//将连接到TypeEditor的控件创建出来
						editorControl = this.CreateEditorControl();
					}

					retEditorControl = editorControl;
				}

				return retEditorControl;
			}
			set
			{
				editorControl = value;
			}
		}

		public BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				borderStyle = value;
			}
		}

		public virtual bool IsEnumHelpIdAllowed
		{
			get
			{
				return true;
			}
		}

		public virtual bool ReevaluateAfterCommit
		{
			get
			{
				return false;
			}
		}

		public virtual void OnEditTerminated(object sender)
		{
		}
		#endregion
	}
}
