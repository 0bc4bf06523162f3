using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
	/// <summary>
    /// Summary description for CheckBoxEditor.
	/// </summary>
    public class CheckBoxEditor : CellEditor
	{
		#region fields 
		private CheckBox checkBox;
		#endregion

		#region methods
        public override void OnEditTerminated()
        {
            WriteData();
            base.OnEditTerminated();
        }

        /// <summary>
        /// Writes the current check state; called on every change and again at termination, so the
        /// same value may be written twice.
        /// </summary>
        private void WriteData()
		{
            try
			{
				if (checkBox != null)
				{
                    this.AssociatedCell.CellData.Content.WriteAttribute(checkBox.Checked);
				}
			}
            catch (SystemException exception)
            {
                GridDebug.AddMessageToLogFile(this, exception);
            }
		}

		/// <summary>
		/// Initializes a CheckBox within the Cell and does the complete initialization
		/// of the CheckBox and the subscription for the Keypress and Mouseleft events
		/// </summary>
		protected override void DoEdit(object sender, CellEditEventArgs e)
		{
            try
            {
                base.DoEdit(sender, e);
                InitializeCheckBox(e.EditControl);
                if (this.AssociatedCell != null)
                {
                    object data = this.AssociatedCell.CellData.Content.ReadAttribute();
#pragma warning restore CA1806
                    if ( data != null && data is bool)
                    {
                        // Set after the handler is attached, so the inverted starting state is
                        // written to the cell at once through the change handler whenever the
                        // stored value is boolean.
                        checkBox.Checked = !(bool)data;
                    }
                }
            }
        	catch(SystemException exception)
			{
                GridDebug.AddMessageToLogFile(this, exception);
			}
		}

		/// <summary>
		/// Compute the position (Location) of the Control and Add an Eventhandler for Mouseclick.
		/// </summary>
        private void InitializeCheckBox(Control parentControl)
		{
            // Layout is suspended while the box is sized, placed and added, then resumed without
            // forcing a layout pass.
            parentControl.SuspendLayout();

			checkBox = new CheckBox();

            // Create a point that is vertical center of cell
            Point cellCenter = new Point(parentControl.ClientRectangle.Width/2,
                                         parentControl.ClientRectangle.Height/2);

            // Size is set before the location so the centring below uses the real 16 by 16
            // dimensions.
            checkBox.Size = new Size(16, 16);

            // Compute the upper left corner as location
            checkBox.Location = new Point((cellCenter.X - checkBox.Width/2),
                                          (cellCenter.Y - checkBox.Height/2));
            
            // Subscribe on the Key Press evetn
            checkBox.KeyUp += Common_KeyPress;
            checkBox.CheckedChanged += OnCheckedChanged;

            parentControl.Controls.Add(checkBox);

            parentControl.ResumeLayout(false);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            WriteData();
        }
		#endregion
	}
}
