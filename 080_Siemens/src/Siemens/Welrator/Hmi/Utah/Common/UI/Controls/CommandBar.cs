using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    [DesignerCategory("None")]
	public class CommandBar : Control
	{
		private string name;
		private Point dragPos;
		private bool floating;
		private bool showDragHandle;
		private bool showName;
		private Size nameSize;
		private Form ownerForm;
		private Point lastFloatingLocation = Point.Empty;
		private bool moving;		
		private int left;
		private ToolBarContainer dockingTopContainer;
		private ToolBarFloat floatContainer;

		public CommandBar(Form form)
		{			
			// The left field is the X at which the next added toolbar is placed; Add advances it
			// by each toolbar's width.
			this.Left = 0;	// Default to (0, 0)
			this.BackColor = ControlPaint.Light(SystemColors.ControlLight);
			this.floating = false;
			this.showDragHandle = true;
			this.showName = false;
			ownerForm = form;
			this.left = 10;
		}

		public Point DragPos
		{
			get{ return dragPos; }
			set{ dragPos = value; }
		}

		public ToolBarContainer DockingTopContainer
		{
			get{ return dockingTopContainer; }
			set{ dockingTopContainer = value; }
		}

		public ToolBarFloat FloatContainer
		{
			get{ return floatContainer; }
		}

		public string Name
		{
			get{ return name; }
			set
			{
				name = value;
				Graphics g = CreateGraphics();
				// Measuring needs a Graphics from the control, so setting Name creates the handle
				// if it does not exist yet.
				nameSize = g.MeasureString(name, this.Font).ToSize();
				nameSize.Width += 2;
				g.Dispose();

				// Only a floating bar has a frame whose caption must follow the name.
				if( floating && floatContainer != null )
				{
					floatContainer.Text = value;
					floatContainer.Refresh();
				}
				UpdateSize();
			}
		}

		public bool Floating
		{
			get{ return floating; }
		}

		public bool VisibleState
		{
			set
			{			
				//	Same action if bar is floating or dockingtop
				base.Visible = value;

				if ( floating )
				{
					// Becoming visible rebuilds the float frame at the saved location; hiding
					// saves the location and disposes the frame, so floatContainer is null while
					// hidden.
					if ( Visible )
					{
						//Retrieve float toolbar from command bar
						ReDoFloat( lastFloatingLocation );
					}
					else
					{
                        // Retrieve the last location of the form so that we can reset it next time it's opened.
                        lastFloatingLocation = floatContainer.Location;

                        floatContainer.Controls.Remove((Control)this);
                        floatContainer.Dispose();
						floatContainer = null;
					}
				}
				else
				{
					//docking top
					if( this.Visible && this.Left < 0)
					{
						//add to visible when it was hidden
						dockingTopContainer.BarsInContainer.AddToVisible( this );
					}
					else if( !this.Visible )
					{
						//remove from visible when it was visible
						dockingTopContainer.BarsInContainer.RemoveFromVisible( this );
					}
				}//end else (from if(floating)
			}//end set
		}//end public bool VisisbleState


		#region Event handling

		protected override void OnPaint( PaintEventArgs e )
		{
			// Resetting left to 2 here means toolbars added after the first paint start at X 2
			// instead of 10.
			this.left = 2;
			Pen dragColor = SystemPens.AppWorkspace;
			
			if( !floating )
			{
				// Draws eight short lines two pixels apart (Y 5 to 19) as the drag handle, only
				// while docked.
				for( int i = 0; i < 15; i+=2 )
					e.Graphics.DrawLine( dragColor, 3, 5 + i, 5, 5 + i );
			}			
		}
		#endregion



		#region Implementation


		public void Add( ToolBar tBar )
		{
			tBar.Left = left;
			left += tBar.Width;
			tBar.Top = 1;
			this.Controls.Add( tBar );

			tBar.Added( this );
		}

		public void Added( ToolBarContainer container )
		{
			dockingTopContainer = container;
		}


		public virtual void UpdateSize()
		{
            var size = this.SetInitialSize();
			
			// Docked with a drag handle adds 8 pixels, otherwise 2; e.g. docked, no name, toolbars
			// 100 and 50 wide gives 158 by 23.
			size.Width +=
				( ( floating == false && showDragHandle ) ? 8 : 2 ) +
				( ( floating == false && showName ) ? nameSize.Width : 0 );
			
			if( this.Controls.Count > 0)
			{
                // Retrieve the toolbars' size if applicable..
				size.Height = 23;
				foreach( Control c in Controls )
					size.Width += c.Width;
			}
			else
			{
                // No visible toolbar..
				size = new Size(23,22);
			}
			
			Size = size;
			// Before the bar is placed in any container there is nothing further to resize or
			// organize.
			if (dockingTopContainer == null && floatContainer == null)
				return;

			UpdateContainerSize();
			
			this.Refresh();
		}

		protected Size SetInitialSize()
		{
            Size size = new Size(0, 0);

			if( showName && !floating )
				size = nameSize;
			return( size );
		}

		
		private void UpdateContainerSize()
		{
			//Update container where the bar lives in
			if( floating == false )
			{
				dockingTopContainer.UpdateSize();
				dockingTopContainer.OrganizeBars();
			}
			else
			{
				if( floatContainer != null )
					floatContainer.UpdateSize();
			}
		}
		
		public void DoDock( ToolBarContainer container, Point location )
		{
            // Remove the bar from the float container.
            floatContainer.Controls.Remove((Control)this);

            // Restore the complete bar
            this.SetFloating(false);

			/* In spite of being a child of the float container the command bar is embedded in
			 * the form (?). Since the toolbardocking is a child of the form and is completely 
			 * covered by the float container concerning z-order in the form or in its children
			 * command bars the bar we dock is still hidden by the float container.
			 * By activating the form (this) the z-order gets recalculated and the float container
			 * disappears to the floor ;-)
			 */ 
			ownerForm.Activate();

			//Set position and shift of controls, relative to the toolbars is embedded in
			this.Location = location;
			this.ShiftControlsRight(); // Start toolbar in widely spaced

			//Change visibility of float
			container.BarsInContainer.Add( this, location );
			// floatContainer must be non-null on entry; it is hidden, not disposed, so a later
			// DoFloat reuses it.
			floatContainer.Hide();

			// Resize containers
			this.UpdateSize();
        }

		public void DoFloat( Point location )
		{
            // Remove the bar from the docking container and set it to float.
			dockingTopContainer.BarsInContainer.Remove(this);
			this.SetFloating(true);

			// If no previous floater existed, create new one.
            if (floatContainer == null)
            {
                floatContainer = new ToolBarFloat(ownerForm);
                floatContainer.CmdBar = this;
            }

			//	Start at initial position (8, 0) relative to the floating bar container
			floatContainer.Location = location;
			
			if( this.Controls.Count > 0 )
			{
				floatContainer.Text = ((ToolBar)this.Controls[0]).CaptionText;
				// Falls back to the first toolbar's Name when its caption is empty.
				if( string.Empty.Equals( floatContainer.Text ) )
				{
					floatContainer.Text = ((ToolBar)this.Controls[0]).Name;
				}
			}
			
			//Place the toolbar in the floating toolbar container
			floatContainer.Controls.Add( this );
			
			//Start toolbar in upper left corner. The control is invisible till this minute
			this.Location = new Point(4,19);

			//Calculate size float toolbarcontainer
			this.UpdateSize();

            // Show the float.
            floatContainer.Show();

            // Sizing runs again after Show, once the frame exists on screen.
            this.UpdateSize();
        }

		public void ReDoFloat(Point location)
		{
            // If no previous floater existed, create new one.
            if ( floatContainer == null)
            {
                floatContainer = new ToolBarFloat(ownerForm);
            }

            floatContainer.CmdBar = this;
			floatContainer.Controls.Add(this);
            // Assumes at least one toolbar; with no child controls Controls[0] throws.
            floatContainer.Text = ((ToolBar)this.Controls[0]).Name;
            floatContainer.Location = lastFloatingLocation;
			UpdateSize();

			//Show the float toolbar
            floatContainer.Show();
        }


		private void SetFloating( bool state )
		{
			floating = state;
		}

		public void SetVisibleFloating( bool newState )
		{
			if( newState )
			{
                ReDoFloat( lastFloatingLocation );
            }
			else
			{
                // Retrieve the last location of the form so that we can reset it next time it's opened.
                lastFloatingLocation = floatContainer.Location;

                //Retrieve float toolbar from command bar
                floatContainer.Controls.Remove((Control)this);
                floatContainer.Dispose();
				floatContainer = null;
			}
		}

		public void MoveBar()
		{
            ownerForm.Activate();
			if ( floating )
			{
				//Move bar.
				Point pos = Cursor.Position;
				// dragPos holds the grab point plus the (4,19) offset set in OnMouseDown, so
				// subtracting it places the frame with the bar under the cursor at the same spot.
				pos.X -= dragPos.X;
				pos.Y -= dragPos.Y;

				// Holding Ctrl keeps a floating bar from docking even over the container.
				if ( ( Control.ModifierKeys & Keys.Control ) == 0 )
				{
					//Test if command bar is over docking top
					var container = dockingTopContainer.OverContainer();
					if ( container != null)
					{
						DoDock(container, new Point(dockingTopContainer.PointToClient(pos).X, 0));
						return;
					}
				}
				floatContainer.Location = pos;
			}
			else
			{
				//Move bar over the toolbar area
				Point pos = dockingTopContainer.PointToClient(Cursor.Position);
				pos.X -= dragPos.X;
				pos.Y -= dragPos.Y;

				// Leaving the container, or holding Ctrl, turns a docked bar into a floating one
				// at screen coordinates.
				if (!dockingTopContainer.OverContainer(Cursor.Position) || (Control.ModifierKeys & Keys.Control) != 0 )
				{
					//if form is not over container our if shiftkey is pressed or set to floating -> Float it
					pos = Cursor.Position;
					pos.X -= dragPos.X;
					pos.Y -= dragPos.Y;
					DoFloat(pos);
				}
				else
				{
					//if over container 
					MoveBar(this, ref pos);
					dockingTopContainer.OrganizeBars();
				}
			}
			
			//recalculate z-order 
			this.ownerForm.Activate();
		}

		public void MoveBar(CommandBar barToMove, ref Point pos)
		{
			ownerForm.Activate();
			int posBefore = 0;
			int posAfter = dockingTopContainer.Parent.Width;
			//Prepare few indexes that need no recalculation.
			int barToMoveIndex = dockingTopContainer.BarsInContainer.IndexOf(barToMove);
            int indexBeforeBarToMove = barToMoveIndex - 1;
            //find out posBefore
            if(indexBeforeBarToMove >= 0)
				posBefore = dockingTopContainer.BarsInContainer[indexBeforeBarToMove].Right; 

            int foreLastBar = GetForeLastBar(barToMoveIndex);

			// Only bars before the last two get a right limit from their neighbour; otherwise the
			// limit is the container parent's width.
			if( barToMoveIndex < dockingTopContainer.BarsInContainer.Count-2 )
                posAfter = dockingTopContainer.BarsInContainer[barToMoveIndex + 1].Left;

            // A bar with room moves freely; a bar touching a neighbour snaps to it only while the
            // cursor pushes into that neighbour.
            if (BarHasRoomToMove(barToMove, posBefore, posAfter))
            {
                barToMove.Left = pos.X;
            }
            else if (BarStickedLeft(barToMove, posBefore) && pos.X <= posBefore)
            {
                barToMove.Left = posBefore;
            }
            else if (BarStickedRight(barToMove, posAfter) && pos.X >= posAfter)
            {
                barToMove.Left = posAfter - barToMove.Bounds.Width;
            }
            else
            {
                // Default, just update the Left property.
                barToMove.Left = pos.X;
            }
            ownerForm.Activate();
        }

        private bool BarStickedLeft(CommandBar barToMove, int posBefore)
		{
			bool stuck = false;
			if(barToMove.Left == posBefore)
				stuck = true;

			return stuck;
		}

		private bool BarStickedRight(CommandBar barToMove, int posAfter)
		{
			bool stuck = false;
			if( barToMove.Left == posAfter-barToMove.Bounds.Width )
				stuck = true;

			return stuck;
		}

		private bool BarHasRoomToMove(CommandBar barToMove, int posBefore, int posAfter)
		{
			bool hasRoom = false;
			if( barToMove.Left > posBefore && barToMove.Right < posAfter )
				hasRoom = true;

			return hasRoom;
		}

		/**
		 * Returns index of the second last bar in the docking container.
		 */
		private int GetForeLastBar( int barIndex )
		{
			int foreLastBarIndex = -1;
			ArrayList foreLastBarList = new ArrayList();

			foreach( CommandBar cmd in dockingTopContainer.BarsInContainer)
				foreLastBarList.Add( dockingTopContainer.BarsInContainer.IndexOf( cmd ) );
			
			if( foreLastBarList.Count > 1 )
				foreLastBarIndex = (int) foreLastBarList[ foreLastBarList.Count - 2 ];
			
			return( foreLastBarIndex );
		}

		public void ShiftControlsLeft()
		{
            if(this.Controls.Count > 0)
            {
                this.Controls[0].Left = 0;
                this.Width -= 5;   
            }
        }

		public void ShiftControlsRight()
		{
            if(this.Controls.Count > 0)
            {
                this.Controls[0].Left = 10;
                this.Width += 5;
            }
        }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Left )
			{
				// Dragging starts only from the 8-pixel handle strip at the left edge.
				if(PointToClient( Cursor.Position ).X  < 8 )
				{
					// Start dragging toolbar
					Cursor = Cursors.SizeAll;
					dragPos = PointToClient( Cursor.Position );
					// The offset matches the (4,19) position of the bar inside the float frame, so
					// coordinates stay consistent after floating.
					dragPos.Offset(4, 19);
					moving = true;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if( moving == true )
			{
				moving = false;
				Cursor = Cursors.Default;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if( moving == false && floating == false && showDragHandle == true )
			{
				//Mouse move when not moving
				if( e.X < 8 )
				{
					//Change cursor to provide more information about drag'n drop
					Cursor = Cursors.SizeAll;
				}
				else
				{
					Cursor = Cursors.Default;
				}
			}

			if( moving == true )
			{
				MoveBar();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			//Set default cursor if we leave the command bar to provide more information about drag'n drop
			Cursor = Cursors.Default;
		}
		

		#endregion Event handling
	}
}
