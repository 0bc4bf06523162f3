/*
 * A strip docked to the bottom that paints "Undo <Text> Action", where Text holds a count set by
 * its owner (initially "0"), and closes its parent form when clicked.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;



	public class InfoControl : System.Windows.Forms.Control
	{
	    public InfoControl()
		{
			Size = new Size(50,20);
			BackColor = ControlPaint.LightLight(Color.FromKnownColor(KnownColor.Beige));
			Dock = DockStyle.Bottom;
			Text = "0";
		}

		protected override void OnPaint(PaintEventArgs args)
		{
			args.Graphics.DrawString("Undo " + Text + " Action",
							Font, Brushes.Black, 20, 5);
		}

		protected override void OnClick(EventArgs args)
		{
			this.CloseMyParent();
		}

		private void CloseMyParent()
		{
			if ((Parent != null))
			{
				// Only a Form parent is closed, after removing this control from it; any other
				// parent is left untouched.
				if (Parent as Form != null)
				{
				    Form p = (Form)Parent;
					p.Controls.Remove(this);
					p.Close();
				}
			}
		}
	}
}
