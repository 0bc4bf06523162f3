using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Label = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Label;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
	/// <summary>
	/// User control showing a label above a grid.
	/// </summary>
	public class LabelGridControl : System.Windows.Forms.UserControl
	{
		public LabelGridControl()
		{
			this.label = new Label();
			this.grid = new Grid();
			// Layout is suspended while both children are configured, so docking is only computed
			// once.
			this.SuspendLayout();
			// 
			// label
			// 
			this.label.Dock = DockStyle.Top;
			this.label.Name = "label";
			this.label.Size = new Size(150, 24);
			this.label.TabIndex = 0;
			this.label.Text = "label";
			this.label.BackColor = Color.Gold;
			this.label.ForeColor = Color.MediumSlateBlue;
			//
			// grid
			//
			this.grid.BorderWidth = 1; 
			this.grid.ColumnWidth = 30;
			this.grid.BaseControl.Name="grid";
			this.grid.StockLayout=StockLayout.TopColumnHeaderLeftRowHeaderSingleBody;
			this.grid.BaseControl.TabIndex = 1;
			this.grid.BaseControl.Dock = DockStyle.Fill;
			this.grid.Bodies[0].BackColor = Color.White;
			this.grid.ColumnHeaders[0].NumberOfRows=1;

			// The grid is added before the label; Windows Forms docks the control added last
			// first, so the label takes the top edge and the grid fills the rest.
			this.Controls.Add(this.grid.BaseControl);
			this.Controls.Add(this.label);
			this.Name = "LabelGridControl1";
			this.ResumeLayout(false);
		}
		protected override void Dispose( bool disposing )
		{
			if (isDisposed)
			{
				return;
			}
			// The grid itself is only released here, not disposed; the label is disposed
			// explicitly.
			isDisposed = true; // in any case dispose only once
			if( disposing )
			{
				this.grid = null;
				this.bodygrid = null; 
				this.label.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Public Methodes

		/// <summary>
		/// Returns the grid that is connected
		/// </summary>
		public IGrid Grid
		{
			get { return grid; }
		}
		/// <summary>
		/// Returns body of the grid that is used in Data Grid class
		/// </summary>
		public IGrid BodyGrid
		{
			get
			{
				if (bodygrid == null)
				{
					bodygrid = grid.Bodies[0];
				}
				return bodygrid;
			}
		}
		/// <summary>
		/// Property to access label of form LabelGridControl
		/// </summary>
		public Label Label
		{
			get { return label; }
		}
	
		/// <summary>
		/// This property determines the height of the column header.
		/// </summary>
		public int GridColumnHeight
		{
			get 
			{
				int columnHeaderHeight = 0;
				// This returns 0 when there is no column header, so row positions then start
				// directly at the top of the grid.
				if ((this.grid.ColumnHeaders != null) &&  (this.grid.ColumnHeaders[0] != null))
				{
					columnHeaderHeight = this.grid.ColumnHeaders[0].RowHeight;
				}
				return columnHeaderHeight;
			}
		}

		/// <summary>
		/// Get the center of a row.
		/// </summary>
		/// <param name="selectedRow">The row of the universal grid.</param>
		/// <returns>The y coordinate of the center of the row.</returns>
		public int GetRowCenter(Row selectedRow)
		{
			if (selectedRow.Identifier != null)
			{
				Row row = this.BodyGrid.Rows[selectedRow.Identifier];
				if (row != null)
				{
					// The direction is remembered, so that when the row can no longer be found the
					// fallback can choose the bottom or the top edge.
					this.isMovingUp = (row.YOffset <= this.yOffSetofSelectedRow) ? true : false;
					this.yOffSetofSelectedRow = row.YOffset;
					// Example: with Top 10, header 20, YOffset 40 and RowHeight 18, the result is
					// 10+20+40+18-9 = 79, the middle of that row.
					return (this.grid.BaseControl.Top + this.GridColumnHeight + row.YOffset) + 
						this.grid.RowHeight - this.grid.RowHeight /2;
				}   	
			}
			// The center of the last row.
			if (!this.isMovingUp)
			{
				// If the previous move was downwards, the fallback points at the middle of the
				// last visible row.
				return this.grid.BaseControl.Bottom - this.grid.RowHeight /2;

			}
			return this.grid.BaseControl.Top + this.GridColumnHeight;
		}

		#endregion Public Methodes

		#region Private variables
		private Label label;
		private IGrid grid;
		private IGrid bodygrid;
		private bool isDisposed = false;
		private int yOffSetofSelectedRow = -1;
		private bool isMovingUp = true;
		#endregion
	}
}
