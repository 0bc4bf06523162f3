using System;
using System.Windows.Forms;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    #region class CellEditor

	/// <summary>
	/// This class provides all the functionality which is necessary for editing a cell.
	/// </summary>
	public abstract class CellEditor : ICloneable
	{
		#region Fields

		/// <summary>
		/// This variable stores the grid, that this instance is connected with.
		/// </summary>
		Grid associatedGrid;

		/// <summary>
		/// Stores the context data of the current edit operation.
		/// </summary>
		protected CellEditEventArgs editArguments;


		#endregion //Fields
		#region Attribute members

		/// <summary>
		/// Gets and sets the grid, that this instance is connected with.
		/// </summary>
		public Grid AssociatedGrid
		{
			get { return associatedGrid; }
			set
			{
				associatedGrid = value;
				// Each grid assignment fills font and colors only where they are still unset, so
				// values set before linking the grid win over the grid's.
				InitializeProperties();
			}
		}


		/// <summary>
		/// Gets and sets the cell, that this instance is connected with.
		/// </summary>
		public Cell AssociatedCell
		{
			get 
			{
				return associatedCell;
			}

			set 
			{
				associatedCell = value;
			}
		}
		Cell associatedCell;


		/// <summary>
		/// Stores the font color of the underlying grid's to display the values normally.
		/// </summary>
		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}
		Color foreColor;


		/// <summary>
		/// Stores the font of the underlying grid's to display the values normally.
		/// </summary>
		public Font Font
		{
			get { return font; }
			set { font = value; }
		}
		Font font;


		/// <summary>
		/// Stores the back color of the underlying grid's to display the values normally.
		/// </summary>
		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}
		Color backColor;


		/// <summary>
		/// Gets or sets a constant which is EditModeDecentral or EditModeLocal and defines the edit mode of the underlying grid.
		/// </summary>
		protected EditModes EditMode { get; set; }

		#endregion //Attribute members
		#region Constructors

		/// <summary>
		/// Creates a new cell editor.
		/// </summary>
		public CellEditor()
		{
			
		}
		#endregion //Constructors
		#region Methods

		/// <summary>
		/// This function is called by the grid to signalise, that the edit mode of the cell,
		/// to which the grid is connected with, with its further edit control, is terminated.
		/// </summary>
		public virtual void OnEditTerminated ()
		{
			// Only in single-cell edit mode is the grid told the edit ended; other modes leave
			// ending the edit to the grid.
			if (AssociatedGrid.state == Grid.StateValues.SingleCellEdit)
			{
				AssociatedGrid.OnEditTerminated();
			}
			// Clears the edit context so it does not outlive the edit it belongs to.
			editArguments = null;
		}


		/// <summary>
		/// This method is called by the associated cell, if the edit mode is startet.
		/// </summary>
		/// <param name="sender">The control (typically a cell) that requests editing.</param>
		/// <param name="e">The context data which is required for painting a cell.</param>
		public void OnEdit (object sender, CellEditEventArgs e)
		{
			// Order matters: pre-processing stores the cell, arguments and mode that DoEdit and
			// post-processing rely on.
			this.DoEditPreProcessing(sender, e);
			this.DoEdit(sender, e);
			this.DoEditPostProcessing(sender, e);
		}


		/// <summary>
		/// This method is called before the execution of the DoEdit method. It stores the parameters in 
		/// variables which are available within the whole class and initiates the initial activation of the grid.
		/// </summary>
		/// <param name="sender">The control (typically a cell) that requests editing.</param>
		/// <param name="e">The context data which is required for painting a cell.</param>
		protected virtual void DoEditPreProcessing(object sender, CellEditEventArgs e)
		{
            editArguments = e;
			// sender must be a Cell; any other object throws an invalid cast here.
			AssociatedCell = (Cell) sender;
			EditMode = e.EditMode;
		}


		/// <summary>
		/// This method is called after the execution of the DoEdit method. Respectively if a control has been clicked,
		/// it need to be activated. If a key has been pressed, it need to have an effect to this control.
		/// </summary>
		/// <param name="sender">The control (typically a cell) that requests editing.</param>
		/// <param name="e">The context data which is required for painting a cell.</param>
		protected virtual void DoEditPostProcessing(object sender, CellEditEventArgs e)
		{			
			// A key wins over a mouse click when both are given; with neither, nothing is
			// forwarded.
			if (e.KeyEventArgs != null)
			{
				this.ProcessKey(e.KeyEventArgs);
			}
			else if (e.MouseEventArgs != null)
			{
				this.ProcessMouseClick(e.MouseEventArgs);
			}
		}
		/// <summary>
		/// Stores the clipping rectangle only for editor.
		/// </summary>
		protected Rectangle usableRectangle = new Rectangle (0, 0, 0, 0); //for transparency editcontrol
		/// <summary>
		/// This is the method, which has to be implemented in the derived class for painting a cell.
		/// </summary>
		/// <param name="sender">The control (typically a cell) that requests editing.</param>
		/// <param name="e">The context data which is required for painting a cell.</param>
		protected virtual void DoEdit(object sender, CellEditEventArgs e)
		{
			// EditControl must not be null, and the editor's BackColor should already be filled
			// from the grid.
			usableRectangle = e.EditControl.ClientRectangle; //get current client rectangle
			// Set the BackColor of the edit control.
			e.EditControl.BackColor = BackColor;
			// Make the edit control visible in order to receive keyboard messages.
			e.EditControl.Visible = true;
		}


		/// <summary>
		/// Processes a key typed into the associated grid.
		/// </summary>
		/// <param name="args">Context data, which contain the typed key.</param>
		protected virtual void ProcessKey(KeyPressEventArgs args)
		{
			// does nothing
		}


		/// <summary>
		/// Processes a mouse click into the associated grid.
		/// </summary>
		/// <param name="args">Context data, which contain the pressed mouse button.</param>
		protected virtual void ProcessMouseClick(MouseEventArgs args)
		{
			// does nothing
		}


		/// <summary>
		/// This method is the common KeyPress event for the cell, used by the AssociatedGrid.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">A KeyEventArgs that contains the event data.</param>
		public void Common_KeyPress(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers, so e.g. Shift+Tab matches none of these cases and leaves
			// editing open.
			switch (e.KeyData)
			{
				case Keys.Tab:
				case Keys.Enter:
				case Keys.F2:
					// Close and change value
                    AssociatedGrid.CloseEditing(true);
					break;
				case Keys.Escape:
					// Close without change value
                    AssociatedGrid.CloseEditingWithoutChanges(true);
					break;
			}
		}

		/// <summary>
		/// Initializes some values of the cell editor, that are dependent from the grid.
		/// </summary>
		void InitializeProperties()
		{
			if (AssociatedGrid != null) 
			{
				// Color.IsEmpty is true only for the default Color, so an explicitly set color,
				// even black, is kept.
				if (ForeColor.IsEmpty) 
				{
					ForeColor = AssociatedGrid.ForeColor;
				}

				if (Font == null) 
				{
					Font = AssociatedGrid.Font;
				}


				if (BackColor.IsEmpty) 
				{
					BackColor = AssociatedGrid.BackColor;
				}
			}
		}

		/// <summary>
		/// Makes a duplicate of this cell editor. Does NOT clone any of the object attributes.
		/// The duplicated editor's fields must be initialized manually after duplication.
		/// </summary>
		public object Clone()
		{
			// Shallow copy: the grid, cell, font and edit arguments are shared with the original.
			return this.MemberwiseClone();
		}

		#endregion //Methods
	}

    #endregion //class CellEditor
    #region class CellEditEventArgs

	/// <summary>
	/// This class stores the data, that is handled through the event OnEdit.
	/// </summary>
	public class CellEditEventArgs : System.EventArgs
	{
        #region Constructors

		/// <summary>
		/// Assings the data, that is handled through the event OnEdit.
		/// </summary>
		/// <param name="editControl">Defines the control that is used in edit mode.</param>
		/// <param name="keyEventArgs">If editing is started due to keystroke, keyEventArgs contains the caught key. Null otherwise.</param>
		/// <param name="mouseEventArgs">If editing is started due to mouse click, mouseEventArgs contains the location of the occured click. Null otherwise.</param>
		/// <param name="editMode">The edit mode of the editor. LocalSingleCell, LocalRowCells or DecentralRowCells.</param>
		public CellEditEventArgs (System.Windows.Forms.UserControl editControl, System.Windows.Forms.KeyPressEventArgs keyEventArgs,
			System.Windows.Forms.MouseEventArgs mouseEventArgs, EditModes editMode)
		{
			// Either event-args value may be null; a null control fails later in DoEdit, not here.
			EditControl = editControl;
			KeyEventArgs = keyEventArgs;
			MouseEventArgs = mouseEventArgs;
			EditMode = editMode;
		}
        #endregion //Constructors
        #region Attribute members

		/// <summary>
		/// Gets or sets the control that is used in edit mode.
		/// </summary>
		public System.Windows.Forms.UserControl EditControl { get; set; }
		
		/// <summary>
		/// If editing is started due to keystroke, keyEventArgs contains the caught key. Null otherwise.
		/// </summary>
		public System.Windows.Forms.KeyPressEventArgs KeyEventArgs { get; }

		/// <summary>
		/// If editing is started due to mouse click, mouseEventArgs contains the location of the occured click. Null otherwise.
		/// </summary>
		public System.Windows.Forms.MouseEventArgs MouseEventArgs { get; set; }

		/// <summary>
		/// The edit mode of the editor. LocalSingleCell, LocalRowCells or DecentralRowCells.
		/// </summary>
		public EditModes EditMode { get; set; }

        #endregion //Attribute members
    }

    #endregion //class CellEditEventArgs
}
