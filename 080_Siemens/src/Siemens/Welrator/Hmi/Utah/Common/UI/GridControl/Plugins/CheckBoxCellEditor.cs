using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
    /// <summary>
    /// Represents checkbox as cell editor
    /// </summary>
    public class CheckBoxCellEditor : CellEditor
    {
        #region fields 
        private CheckBox checkBox;
        #endregion

        #region methods
        /// <summary>
        /// Finalizes the process of editing content within the cell
        /// </summary>
        public override void OnEditTerminated()
        {
            try
            {
                if (checkBox != null)
                {
                    // The editor's check state is the value written back; clearing the field
                    // afterwards makes a second termination call write nothing.
                    this.AssociatedCell.CellData.Content.WriteAttribute(checkBox.Checked);
                    checkBox = null;
                }
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory is rethrown so it is not swallowed by the logging handler below,
                // which catches every other system exception.
                throw;
            }
            catch (SystemException exception)
            {
                GridDebug.AddMessageToLogFile(this, exception);
            }
            // Runs even when the write failed and was only logged, so the edit always ends.
            base.OnEditTerminated();
        }

        /// <summary>
        /// Initializes a CheckBox within the Cell and does the complete
        /// initialization of the CheckBox and the subscription for the
        /// Keypress and Mouseleft events
        /// </summary>
        protected override void DoEdit(object sender, CellEditEventArgs e)
        {
            try
            {
                base.DoEdit(sender, e);
                if (this.AssociatedCell != null)
                {
#pragma warning disable CA1806
                    object data = this.AssociatedCell.CellData.Content.ReadAttribute();
#pragma warning restore CA1806
                    // Non-boolean or null content opens no control, and termination then writes
                    // nothing.
                    if ((data != null) && (data is bool))
                    {
                        checkBox = new CheckBox();
                        // The box starts inverted from the stored value, so opening the editor by
                        // a click already counts as the toggle; the inverted state is what gets
                        // written back.
                        checkBox.Checked = !(bool)data;
                        // Compute the position of our control based on the Size of Cell
                        Point cellCenter = new Point(usableRectangle.Width/2,
                                                     usableRectangle.Height/2);
                        
                        // Control Width 
                        int controlSpan = 16;
                        // For a cell 40 by 20 pixels the centre is (20, 10) and the 16-pixel box
                        // lands at (12, 2).
                        checkBox.Location = new Point(cellCenter.X - controlSpan/2,
                                                      cellCenter.Y - controlSpan/2);
                       
                        checkBox.Size = new System.Drawing.Size(controlSpan, controlSpan);
                        checkBox.KeyUp += Common_KeyPress;
                        e.EditControl.Controls.Add(checkBox);
                        checkBox.Focus();
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (SystemException exception)
            {
                GridDebug.AddMessageToLogFile(this, exception);
            }
        }

        /// <summary>
        /// Creates a String of the participating Attributes
        /// </summary>
        /// <returns>Returns a String repesentation of the Attributes</returns>
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion

    }
}
