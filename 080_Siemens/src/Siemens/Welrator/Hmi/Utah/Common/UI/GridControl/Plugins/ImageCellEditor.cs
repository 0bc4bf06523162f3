/*
 * Edits an image cell by moving its stored value to the next entry of ItemHash.ValueOrder on each
 * edit request and ending the edit straight away, with no edit control shown.
 */
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
	/// <summary>
	/// Summary description for ImageCellEditor.
	/// </summary>
	public class ImageCellEditor : CellEditor
	{
		#region Private Variable
		/// <summary>
		/// Index into ValueOrder of the last value written. It is held on the editor instance,
		/// starts at 0 and is never read back from the cell.
		/// </summary>
		private int j;
		#endregion

		#region Constructors
		public ImageCellEditor()
		{
		}
		#endregion

		#region Public Methods
		protected override void DoEdit(object sender, CellEditEventArgs e)
		{
            AssociatedCell = (Cell)sender;
			CellDescription objCD=AssociatedCell.CellData;
            
			if (objCD.ItemHash != null)
			{
				// Wraps around after the last index. With three items, j goes 1, 2, 0, 1, so the
				// first edit writes ValueOrder[1].
				if (j == objCD.ItemHash.Count-1)
				{
					j=0;
				}
				else j++;
				objCD.Content.WriteAttribute(objCD.ItemHash.ValueOrder[j]);
            }
            OnEditTerminated();
		}

        /// <summary>
        /// Call on edit Termination
        /// </summary>
        public override void OnEditTerminated()
        {
            base.OnEditTerminated();
        }
		#endregion
	}
}
