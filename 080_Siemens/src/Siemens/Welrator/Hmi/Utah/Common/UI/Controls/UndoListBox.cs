namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	/// <summary>
	/// 	ListBox for the drop down in UndoControl
	/// 	The shape of the ListBox is being handled here.
	/// 	The number of items in the list is set if the SetList function is being called.
	/// </summary>
	public class UndoListBox : ListBox
	{
        #region Constructor

        /// <summary>
        /// index of the last item under the mouse
        /// </summary>
		private static int oldIndex;

        //  is a constructor of class UndoListBox.
        // Set Parameter.
		public UndoListBox()
		{
			BorderStyle = BorderStyle.None;
			// MultiSimple allows the range from the top entry to the hovered one to be selected at
			// once.
			SelectionMode = SelectionMode.MultiSimple;
			Location = new Point(0,0);
			Size = new Size(120,0);
			DrawMode = DrawMode.OwnerDrawFixed;
			MouseMove +=new MouseEventHandler(OnMoveMouse);
			VisibleChanged+=new EventHandler(OnVisibleChanged);
		}


        /// <summary>
        /// maximum number to display lines in listview 
        /// </summary>
		private int maxItemsToDisplay=10;
		
		/// <summary>
		/// 	Overrides the OnDrawItem Method of the ListBox.
		/// 	Paints a white background and the selected items darkcyan.
		/// </summary>
		/// <param name="args	"></param>
		protected override void OnDrawItem(DrawItemEventArgs args)
		{
			Brush myBrush=null;
			if (this.SelectedIndices.Contains(args.Index))
			{
				args.Graphics.FillRectangle(System.Drawing.SystemBrushes.ActiveCaption, args.Bounds);
				myBrush = System.Drawing.SystemBrushes.ActiveCaptionText;
			}
			else
			{
				args.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, args.Bounds);
				myBrush = System.Drawing.SystemBrushes.ControlText;
			}
			if (myBrush == null)
				myBrush = System.Drawing.SystemBrushes.ControlText;
			
			args.Graphics.DrawString(Items[args.Index].ToString(),
				Font, myBrush, args.Bounds.Left + 2, args.Bounds.Top + 1);
		}

	
		/// <summary>
        /// udate size of the window 
		/// </summary>
		public void UpdateSize()
		{
			if (Items.Count <= maxItemsToDisplay)
				Size = new Size(120, (Items.Count+1)*ItemHeight-Items.Count);
			else
				Size = new Size(120, maxItemsToDisplay*ItemHeight);
		}
	
        /* In parameter: 
         * sender object: is a drop down of undo range object for transfer
         * args MouseEventArgs: is a control of typenumber for user input
         */
		protected void OnMoveMouse(object sender, MouseEventArgs args)
		{
            //get index of (top?) item
			int indexNew = GetItemIndexUnderTheMouse(args.Y);

            //calculate new index of (top?) item
			int number = indexNew+1;

            //is the new index of item different than the last one?
			if (oldIndex != indexNew)
			{
				// The shown count is the index plus one, since the entries from the top down to
				// the hovered one are undone together.
				UpdateDisplay(number);

                //Is the new item between the selected items?
                if (oldIndex > indexNew)
					ClearSome(oldIndex, indexNew);
				else
					AddSome(oldIndex, indexNew);
				
				oldIndex = indexNew;
			}
		}
		
		private void ClearSome(int oldIndex, int newIndex)
		{
			while ( newIndex < oldIndex)
			{
				newIndex ++;
				this.SetSelected(newIndex, false);
			}
		}

		private void AddSome(int oldIndex, int newIndex)
		{
			while (oldIndex <= newIndex && oldIndex < Items.Count)
			{
				this.SetSelected(oldIndex, true);
				// The index stops rising at Items.Count so it cannot pass the end of the list.
				if (oldIndex < Items.Count)
					oldIndex++;
			}
		}

		private int GetItemIndexUnderTheMouse(int y)
		{
			int i=0;
			int n = -1;
            int startIndex = this.TopIndex;
			// Counts whole rows down to y and then adds TopIndex for scrolling; e.g. y = 30 with
			// 13 px rows gives row 2.
			while (y >= i)
			{
				i += this.ItemHeight;
				n ++;
			}
            
			return n + this.TopIndex;
		}

		private void UpdateDisplay(int indexToDisplay)
		{
			if ( this.Parent != null)
			{
				if ( ((UndoContol)this.Parent).BottomControl != null)
				{
					((UndoContol)this.Parent).BottomControl.Text = indexToDisplay.ToString();
					((UndoContol)this.Parent).BottomControl.Invalidate();
				}
			}
		}


		private void OnVisibleChanged(object sender, EventArgs args)
		{
			this.Focus();
		}

		
		protected override void OnClick(EventArgs args)
		{
			SendData(true);
			CloseMyParent();
		}


		private void CloseMyParent()
		{
			// Resets the shared hover index so the next drop-down starts fresh.
			oldIndex=0;
			if ( this.Parent != null)
			{
				if (this.Parent as Form != null)
				{
			    	Form f = (Form)this.Parent;
					// Removed from the form before Close, the same way as in InfoControl.
					this.Parent.Controls.Remove(this);
					f.Close();
				}
				else
				{
			    	Control p = this.Parent;
					p.Hide();
				}
			}
		}

		/// <summary>
        /// data transfer to the workbench
		/// </summary>
		private void SendData(bool withCorrection)
		{
			int indexNew = -1;		
			// Need offscreenrectangle to compare with current rectangle since Bounds are relative, see below (rect)
			Rectangle rect = this.Bounds;
			this.RectangleToScreen(rect);
			this.RectangleToClient(rect);

			// local var for cursor for better view of the code
			Point screenCursor = Cursor.Position;

			// convert to coord relative to top-left of screen
			this.PointToScreen(Cursor.Position);
			// convert back to coord relative to top-left of current window
			this.PointToClient(Cursor.Position);

			if (this.Bounds.Contains(this.PointToClient(Cursor.Position)))
			{
                indexNew = GetItemIndexUnderTheMouse( this.PointToClient(Cursor.Position).Y );

				indexNew++;
			}
		}
		
		private void SendData()
		{
			int index = SelectedIndices[SelectedIndices.Count-1];
			index++;
		}


		private void AddOne()
		{
			int n = SelectedItems.Count;
			//last index
			if (n < Items.Count)
			{
				this.SelectedIndex=n;
				oldIndex=n;
				UpdateDisplay(SelectedItems.Count);
			}
		}

		private void RemoveOne()
		{
			// At least one entry always stays selected; Up does nothing when only one is selected.
			int n = SelectedItems.Count;
			if (n > 1)
			{
				this.SetSelected(n-1, false);
				oldIndex = n-2;
				UpdateDisplay(SelectedItems.Count);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e	)
		{
			if ( e.KeyCode == Keys.Down)
			{
				AddOne();
			}
			else if ( e.KeyCode == Keys.Up)
			{
				RemoveOne();
			}
			else if ( e.KeyCode == Keys.Return)
			{
				SendData();
				CloseMyParent();
			}
			else if ( e.KeyCode == Keys.Escape)
			{
				CloseMyParent();
			}
			
		}
	}
    #endregion
}
