using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.CopyConvert;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.CommandFramework;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This class extends the CopyPasteDragDropSupport such that only image files
	/// can be dropped into the body of the grid.
	/// </summary>
	public class ImageSpecialCommandTarget: CopyPasteDragDropSupport
	{
		#region Attributes

        private SplitterView splitterView = null;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor method.
		/// </summary>
		/// <param name="splitterView"></param>
		/// <param name="reproductionSupport"></param>
		public ImageSpecialCommandTarget(SplitterView splitterView,
			CopyPasteDragDropSupport reproductionSupport)
			: base(reproductionSupport)
		{
            this.splitterView = splitterView;
            
            // Initialize a resource manager
            myResourceManager = UtahApplication.CachedResourceManager(this.GetType());

		}

		#endregion

        #region Overriden/Overloaded Methods

        /// <summary>
        /// Grid-format and text drops on row header cells are refused, whether the cell is in the
        /// default input row or a normal row.
        /// </summary>
        protected override bool CanDropGridFormatInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, GridFormatSerializer serializer, DragEventArgs args)
        {
            return false;
        }

        protected override bool CanDropGridFormatInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, GridFormatSerializer serializer, DragEventArgs args)
        {
            return false;
        }

        protected override bool CanDropTextInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            return false;
        }

        protected override bool CanDropTextInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            return false;
        }

        #region Header cells, margins and body margins are not allowed to paste in.


        /// <summary>
        /// Drops in the body margin and row header margin are always refused.
        /// </summary>
        protected override bool CanDropInBodyMargin(IGrid grid, DragEventArgs args)

        {
            return false;
        }

        protected override bool CanDropInRowHeaderMargin(IGrid grid, DragEventArgs args)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Set the drag&drop support such that it is possible to drop file drop.
        /// Only images can be dropped. 
        /// </summary>
        /// <param name="grid">Grid where the drag&drop is.</param>
        /// <param name="args">Drag and drop parameters from the xp event.</param>
        /// <returns>
        /// Whether dropping when cursor is at current posistion is accepted.
        /// </returns>
        protected override ReproductionModes CanDrop(IGrid grid, DragEventArgs args)
        {
            Array files = null;
            // File drops are checked here; any other data format is handled by the base class.
            if (args != null && args.Data != null && args.Data.GetData(DataFormats.FileDrop) is Array)
            {
                files = (Array)args.Data.GetData(DataFormats.FileDrop);
            }
            if (files == null)
            {
                return base.CanDrop(grid, args);
            }

            bool isSingleImage = false;
            // Check if is inside the body of the grid or outside of any row (whitespace).
            if (args != null && ((grid == Body) && ((IGridElementAccess)grid).HitTest(((Control)grid.BaseControl).PointToClient(new System.Drawing.Point(args.X, args.Y))) != null))
            {
                // One readable image among the dropped files is enough to accept the whole drop;
                // the loop stops at the first.
                for (int i = 0; i < files.Length; i++)
                {
                    string fileName = files.GetValue(i).ToString();
                    try
                    {
                        System.Drawing.Image image = System.IO.File.Exists(fileName) ? ImageLoader.GetImageFromFile(fileName) : null;
                        if (image != null)
                        {
                            image.Dispose();
                            isSingleImage = true;
                            break;
                        }
                    }
                    catch (StackOverflowException)
                    {
                        throw;
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Accepted drops are offered as a move.
            return (isSingleImage) ? ReproductionModes.Move : ReproductionModes.NotPossible;
        }


        #endregion
    }
}
