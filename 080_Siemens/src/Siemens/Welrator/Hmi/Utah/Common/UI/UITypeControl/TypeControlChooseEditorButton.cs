using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// The button of a type control whose value can be edited as one of several types (e.g. a
	/// constant or a tag): its menu lists the types; choosing one changes the type control's editor.
	/// </summary>
	public class TypeControlChooseEditorButton : Button, ISupportInitialize
	{
		private readonly UITypeControlBase owner;
		private readonly ContextMenuStrip menu = new ContextMenuStrip();
		private Type currentEditingType;

		public TypeControlChooseEditorButton(UITypeControlBase owner)
		{
			this.owner = owner;
			this.Width = SystemInformation.VerticalScrollBarWidth;
			this.Text = "\u25BE";
		}

		/// <summary>The type the value is edited as now; its menu entry is checked.</summary>
		public Type CurrentEditingType
		{
			get { return this.currentEditingType; }
			set
			{
				this.currentEditingType = value;
				foreach (ToolStripMenuItem item in this.menu.Items)
				{
					item.Checked = (Type)item.Tag == value;
				}
			}
		}

		/// <summary>Lists the types (Type) the value can be edited as.</summary>
		public void SetSelectableTypes(IList types, IContext context)
		{
			this.menu.Items.Clear();
			foreach (object entry in types ?? new ArrayList())
			{
				if (entry is Type type)
				{
					string text = TypeDescriptor.GetClassName(type);
					ToolStripMenuItem item = new ToolStripMenuItem(type.Name) { Tag = type, ToolTipText = text, Checked = type == this.currentEditingType };
					item.Click += this.OnTypeChosen;
					this.menu.Items.Add(item);
				}
			}
		}

		public void BeginInit()
		{
			this.SuspendLayout();
		}

		public void EndInit()
		{
			this.ResumeLayout();
		}


		private readonly Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TestInfoHolder testInfoHolder = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TestInfoHolder();

		public void SetAutotestInfo(string info)
		{
			this.testInfoHolder.TestInfoText = info;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.testInfoHolder.Handle = this.Handle;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			this.testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			this.menu.Show(this, 0, this.Height);
		}

		private void OnTypeChosen(object sender, EventArgs e)
		{
			Type type = (Type)((ToolStripMenuItem)sender).Tag;
			if (type != this.currentEditingType)
			{
				this.CurrentEditingType = type;
				this.owner.PropagateEditorChanged(this, new TypeEditorChangedEventArgs(type));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.menu.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
