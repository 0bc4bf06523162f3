using System;
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
	/// <summary>
	/// The combo box editor of a tool bar's edit item: its value is the edit item's value, and its
	/// selection is that value's place among its items. EditorSelectedItemChanged tells of each change
	/// of the value.
	/// </summary>
	public class RepositoryItemComboBoxX : RepositoryItemComboBox
	{
		private BarEditItem editItem;
		private bool enabled = true;

		public event EventHandler EditorSelectedItemChanged;

		/// <summary>The width the edit item takes where it has none of its own.</summary>
		public int Width { get; set; } = 100;

		public IButtonEditorResource EditorResource { get; set; }

		public BarEditItem EditItem
		{
			get { return this.editItem; }
			set
			{
				if (this.editItem != null)
				{
					this.editItem.EditValueChanged -= this.OnEditValueChanged;
				}
				this.editItem = value;
				if (this.editItem != null)
				{
					this.editItem.Enabled = this.enabled;
					this.editItem.EditValueChanged += this.OnEditValueChanged;
					this.FollowWindow();
				}
			}
		}

		/// <summary>Raised once the window the editor is shown in (its bar manager's form) has its handle.</summary>
		public event EventHandler HandleCreated;

		/// <summary>The window the editor is shown in: its bar manager's form.</summary>
		private System.Windows.Forms.Control Window
		{
			get { return this.editItem?.Manager?.Form; }
		}

		public bool IsHandleCreated
		{
			get { return this.Window != null && this.Window.IsHandleCreated; }
		}

		/// <summary>The handle of the window the editor is shown in (none before it is shown in one).</summary>
		public IntPtr Handle
		{
			get { return this.Window == null ? IntPtr.Zero : this.Window.Handle; }
		}

		/// <summary>The font of the editor's text.</summary>
		public Font Font
		{
			get { return this.Appearance.GetFont(); }
		}

		private void FollowWindow()
		{
			System.Windows.Forms.Control window = this.Window;
			if (window == null)
			{
				return;
			}
			if (window.IsHandleCreated)
			{
				this.HandleCreated?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				window.HandleCreated += (sender, e) => this.HandleCreated?.Invoke(this, EventArgs.Empty);
			}
		}

		public object EditItemValue
		{
			get { return this.editItem?.EditValue; }
			set
			{
				if (this.editItem != null)
				{
					this.editItem.EditValue = value;
				}
			}
		}

		public object SelectedItem
		{
			get { return this.EditItemValue; }
			set { this.EditItemValue = value; }
		}

		/// <summary>The place of the value among the items; -1 where it is none of them.</summary>
		public int SelectedIndex
		{
			get
			{
				object value = this.EditItemValue;
				for (int i = 0; i < this.Items.Count; i++)
				{
					if (Equals(this.Items[i], value))
					{
						return i;
					}
				}
				return -1;
			}
			set { this.EditItemValue = value >= 0 && value < this.Items.Count ? this.Items[value] : null; }
		}

		public bool Enabled
		{
			get { return this.editItem?.Enabled ?? this.enabled; }
			set
			{
				this.enabled = value;
				if (this.editItem != null)
				{
					this.editItem.Enabled = value;
				}
			}
		}

		/// <summary>The area of the editor: its width and the edit item's height.</summary>
		public Rectangle ClientRectangle
		{
			get { return new Rectangle(0, 0, this.editItem?.EditWidth ?? this.Width, this.editItem?.EditHeight ?? 0); }
		}

		private void OnEditValueChanged(object sender, EventArgs e)
		{
			this.RaiseSelectedItemChanged();
			this.EditorSelectedItemChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
