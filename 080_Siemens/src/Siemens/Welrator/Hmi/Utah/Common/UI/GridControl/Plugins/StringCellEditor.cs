/*
 * Edits a cell as free text in a borderless TextBox placed over the cell. DoEdit assigns the cell
 * and builds the box, filled with the ToString of the stored value. OnEditTerminated copies the
 * box text to the Text field and writes it back as a string, so the stored value's original type
 * is not kept. A key press passed to ProcessKey replaces the whole box content with that one
 * character.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
	/// <summary>
	/// Summary description for StringCellEditor.
	/// </summary>
	public class StringCellEditor : CellEditor
	{
		/// <summary>
		/// Reduces the box's width only; the position does not use this offset.
		/// </summary>
		public const int textConstantOffset
			=2;

		#region Constructor

		public StringCellEditor()
		{
		}

		private void InitializeComponents(System.Windows.Forms.UserControl editControl, Cell cell)
		{
			this.AssociatedCell = cell;
            textBox1 = new TextBox();
			textBox1.BorderStyle = BorderStyle.None;
			// TextBoxLocation reads textBox1.Height, so it must run after the box is created. It
			// sees the box's default height, from before ClientSize and Font are set.
			textBox1.Location = TextBoxLocation;
			textBox1.ClientSize = new System.Drawing.Size(usableRectangle.Width-textConstantOffset,
				usableRectangle.Height);
			try
			{
                // A null stored value throws on ToString, which is rethrown as a GridException
                // with CellDataReadFailed.
                textBox1.Text=this.AssociatedCell.CellData.Content.ReadAttribute().ToString();
			}
			catch
			{
				throw new GridException("Reading the CellData in StringCellEditor failed",GridException.ReasonID.CellDataReadFailed);
			}
			textBox1.Font = this.Font;
			textBox1.BackColor = this.BackColor;
			textBox1.ForeColor = this.ForeColor;
			textBox1.KeyDown+=Common_KeyPress;
			editControl.Controls.Add(textBox1);
			textBox1.Focus();
		}

		#endregion

		#region Methods
		public override void OnEditTerminated()
		{
            // Text holds the committed string, which SetData writes and ToString reports.
            this.Text = textBox1.Text;
            SetData();
            base.OnEditTerminated();
        }

		protected override void ProcessKey(KeyPressEventArgs args)
		{
			// Replaces the current text rather than adding to it: pressing 7 leaves the box
			// holding only "7".
			textBox1.ResetText();
			string key=args.KeyChar.ToString();
			textBox1.AppendText(key);
		}

		protected override void DoEdit(object sender, CellEditEventArgs e)
		{
			base.DoEdit(sender,e);
			InitializeComponents(e.EditControl, (Cell)sender);
		}

		private void SetData()
		{
            try
            {
                AssociatedCell.CellData.Content.WriteAttribute(this.Text);
            }
            catch
            {
                throw new GridException("SetData() in StringCellEditor failse", GridException.ReasonID.CellDataWriteFailed);
            }
        }

		/// <summary>
		/// Creates a String of the Data
		/// </summary>
		/// <returns>The string of the Data</returns>
		public override string ToString()
		{
			return "\nWritten Text in Cell and Displayed over Control is : " + this.Text;
        }
        #endregion

        #region Properties
        private Point TextBoxLocation
        {
            get
            {
                // Centred vertically and clamped: a Y that would be zero or negative becomes 0.
                int termY = (usableRectangle.Height - textBox1.Height) / 2;

				return new Point(usableRectangle.X, 
                                   usableRectangle.Y + termY > 0 ? usableRectangle.Y + termY : 0);
            }
        }
        #endregion

		private TextBox textBox1;
		private object Text;
	}
}
