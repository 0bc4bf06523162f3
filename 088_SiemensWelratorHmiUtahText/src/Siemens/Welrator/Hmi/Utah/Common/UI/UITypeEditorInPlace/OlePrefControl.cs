using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// The in-place editor of the OLE server preferences: one checked line for each OLE server of the
	/// edited OlePrefObject, checked where the server is preferred. Checking or clearing a line sets
	/// the entry's Preferred flag and tells of the changed value.
	/// </summary>
	public class OlePrefControl : TemplateUIEditorControl
	{
		private readonly CheckedListBox serverList = new CheckedListBox();
		private bool filling;

		public OlePrefControl()
		{
			this.serverList.Dock = DockStyle.Fill;
			this.serverList.CheckOnClick = true;
			this.serverList.BorderStyle = BorderStyle.None;
			this.serverList.ItemCheck += this.ServerList_ItemCheck;
			this.Controls.Add(this.serverList);
		}

		public override object Value
		{
			get { return base.Value; }
			set
			{
				base.Value = value;
				this.FillList(value as OlePrefObject);
			}
		}

		private void FillList(OlePrefObject olePrefObject)
		{
			this.filling = true;
			try
			{
				this.serverList.Items.Clear();
				if (olePrefObject == null)
				{
					return;
				}
				foreach (OlePrefEntry entry in olePrefObject.Entries)
				{
					this.serverList.Items.Add(entry, entry.Preferred);
				}
			}
			finally
			{
				this.filling = false;
			}
		}

		private void ServerList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (this.filling)
			{
				return;
			}
			OlePrefEntry entry = this.serverList.Items[e.Index] as OlePrefEntry;
			if (entry != null)
			{
				entry.Preferred = e.NewValue == CheckState.Checked;
				this.RaiseValueChangedEvent(this, EventArgs.Empty);
			}
		}
	}
}
