/*
 * Stacks an UndoListBox above an InfoControl and sizes itself to their combined height; SetList
 * fills the list, selects its first entry and resizes.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System.Windows.Forms;
	using System.Drawing;

	[System.ComponentModel.DesignerCategory("None")]
	public class UndoContol : System.Windows.Forms.Control
	{
		private UndoListBox listBox2;
		private InfoControl bottomControl;
		
		public InfoControl BottomControl
		{
			get
			{
				return this.bottomControl;
			}
		}
		public UndoContol()
		{
			BackColor = Color.FromKnownColor(KnownColor.ControlLightLight);
			AddListBox();
			AddBottomControl();
			// Width follows the list box, and height is the sum of both children's heights.
			this.Size = new Size(this.listBox2.Size.Width, this.listBox2.Height + this.bottomControl.Height);
		}

		void AddBottomControl()
		{
			bottomControl = new InfoControl();
			this.Controls.Add(this.bottomControl);
		}


		void AddListBox()
		{
			this.listBox2 = new UndoListBox();
			this.Controls.Add(this.listBox2);
		}


		void UpdateSize(int numberOfItems)
		{
			// The list box first recomputes its own height from its item count, so the size taken
			// next matches it.
			this.listBox2.UpdateSize();
			this.Size = new Size(this.listBox2.Width, this.listBox2.Height + this.bottomControl.Height);
			UpdateDefaultItemToDisplay();
		}

		public void SetList(object[] arrayOfNames)
		{
			this.listBox2.Items.AddRange(arrayOfNames);
			// An empty array leaves selection, size and info text unchanged.
			if (arrayOfNames.Length > 0)
			{
				// Items are appended, so index 0 is the first entry already in the list, not
				// necessarily the first of this array.
				this.listBox2.SelectedIndex = 0;
				UpdateDefaultItemToDisplay();
				this.UpdateSize(arrayOfNames.Length);
			}
		}

		void UpdateDefaultItemToDisplay()
		{
			this.bottomControl.Text = "1";			
		}
	}
}
