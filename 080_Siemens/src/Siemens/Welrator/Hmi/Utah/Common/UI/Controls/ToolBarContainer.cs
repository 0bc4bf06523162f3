using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Framework.Core;
using Siemens.Welrator.Hmi.Utah.Framework.ScriptingMMR;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Framework.GraphicsObjects;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
	/// This class hold several ToolBars, managing themselves as a group by calling
	/// the methods in class ToolBarContainer.
	/// It draws the following images in its bottom area: 
	///  the bars (ToolBar class) on the left top of the area; 
	/// </summary>
    [DesignerCategory("None")]
    public class ToolBarContainer : System.Windows.Forms.Control
    {
        /// <summary>
        /// CommandBar to hold Toolbar
        /// </summary>
        public class BarCollection : System.Collections.CollectionBase
        {
            #region Methods

            public BarCollection(ToolBarContainer container)
            {
                this.container = container;
            }

            public ToolBarContainer Container
            {
                get
                {
                    return container;
                }
            }// end property

            public int Add(CommandBar bar)
            {
                // The bar is appended to the list before layout runs, so OrganizeBars packs it
                // together with the rest.
                int i = InnerList.Add ( bar );
                
                container.Controls.Add(bar);
                bar.DockingTopContainer = container;
                bar.UpdateSize();
                container.UpdateSize();
                container.OrganizeBars();
                return i;
            }// end method

            public int Add(CommandBar bar, System.Drawing.Point xLocation)
            {
                int retval1 = -1;
                int retval2 = -1;
                int retval3 = -1;

                // Finds the gap under the bar's current left edge; if the bar fits, it is inserted
                // at the list index matching that gap.
                retval1 = container.NewBarFitsIntoGap(bar);
                if ( retval1 > -1 )
                {
                    retval2 = container.OrganizeBars(bar, retval1);
                    if (retval2 > -1 )
                    {
                        InnerList.Insert ( retval2, bar );
                        retval3 = retval2;
                    }
                    else
                    {
                        // If the gap was found but the x position did not line up with a bar edge,
                        // the bar is appended to the end of the list.
                        retval3 = InnerList.Add ( bar );
                    }
                }
                else
                {
                    // the left X/Coordinate
                    retval3 = InnerList.Add ( bar );
                }
                

                // set up the CommandBar
                container.Controls.Add(bar);
                bar.DockingTopContainer = container;

                return retval3;
            }// end method

            /// <summary>
            /// get the index "position" of the bar
            /// </summary>
            /// <param name="bar"></param>
            /// <returns></returns>
            public int IndexOf(CommandBar bar)
            {
                return this.InnerList.IndexOf(bar);
            }// end method

            public void Remove(CommandBar bar)
            {
                container.Controls.Remove(bar);
                InnerList.Remove(bar);
                // Shifts the removed bar 2000 pixels left, off the visible row; AddToVisible
                // shifts it back by the same amount.
                bar.Left -= 2000;
                container.UpdateSize();
                container.OrganizeBars();
            }

            public void RemoveFromVisible(CommandBar bar)
            {
                container.Controls.Remove(bar);
                InnerList.Remove(bar);
                bar.Left -= 2000;
                container.UpdateSize();
                container.OrganizeBars();
            }

            public int AddToVisible(CommandBar bar)
            {
                // Undoes the 2000 pixel offset from removal so the bar goes back near its old x
                // position before a gap is searched.
                bar.Left += 2000;
                Point point = new Point(bar.Left, 2);
                int i = this.Add(bar, point);
                container.UpdateSize();
                container.OrganizeBars();
                return i;
            }

            private CommandBar GetNextBar(ref int current)
            {
                foreach (CommandBar cbar in InnerList)
                {
                    // Returns the first bar in list order whose left edge is at or before current,
                    // and moves current past that bar.
                    if (cbar.Left <= current)
                    {
                        current = current + cbar.Width;
                        return cbar;
                    }
                }
                return null;
            }

            #endregion

            #region Properties

            public CommandBar this[int index]
            {
                get
                {
                    return (CommandBar)InnerList[index];
                }
            }

            #endregion

            #region Fields

            public ToolBarContainer container;
            #endregion

        }//end class


        #region Properties

        /// <summary>
        /// get the owner form -> under ConcreteViewMediator
        /// </summary>
        public Form OwnerForm
        {
            get
            {
                return ownerForm;
            }
        }

        /// <summary>
        /// Get the names of the BarsInContainer, e.g. "Standard" 
        /// </summary>
        public BarCollection BarsInContainer
        {
            get
            {
                return ownerBarCollection;
            }
        }

        #endregion Properties

        #region Methods
        public ToolBarContainer(System.Windows.Forms.DockStyle dock)
        {
            ownerBarCollection = new BarCollection(this);
            this.Dock = dock;
            ownerForm = null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
        }

        /// <summary>
        /// visible state of a bar changed, set the visibility of the respective menu item accordingly
        /// </summary>
        public void VisibleStateChange(CommandBar b, bool state)
        {
        }

        public void UpdateSize()
        {
            int heightNew = 0;
            if (ownerBarCollection.Count > 0)
            {
                // The row is always 24 pixels high when it holds any bar and collapses to 0 when
                // it is empty.
                heightNew = 24;
                // according to GUI specification of TS UI
            }
            this.Height = heightNew;
        }
        #endregion Methods

        #region Event handlers

        protected override void OnResize(EventArgs e)
        {
            UpdateSize();
        }

        #endregion Event handlers
        
        #region Methods
        /// <summary>
        /// used by <c>RefreshBars</c>
        /// check whether there exist enogh space to place the new bar
        /// the available space consists of the free X-ccordinates-space between the existing bars and the unused space at the end of the row
        /// return a left x-Coordinate where to insert the bar or -1 if there is not enough space</summary>
        /// <returns>Left x-Coordinate where to insert the bar or -1 if there is not enough space</returns>
        private int NewBarFitsIntoGap(CommandBar bar)
        {
            int retval = -1;
            int rowEnd = 0;
            // The initial value is overwritten below; the gap ends at the next bar's left edge or
            // at the parent width.
            int nextBarLeft = this.Parent.Width;
            
            rowEnd = GetXBefore(bar);
            
            nextBarLeft = GetXAfter(rowEnd);
            
            // check size
            if (bar.Width <= nextBarLeft - rowEnd)
            {
                retval = rowEnd;
            }
            
            return retval;
        }

        private void PositionBarIntoGap(CommandBar bar)
        {
        }

        /// <summary>
        /// used by <c>RefreshBars</c>
        /// organizes one container, putting the bars on a nice row
        /// </summary>
        public void OrganizeBars()
        {
            int currXDef = 0;

            // simply put the bars tight together and let us sell it to the customer
            foreach (CommandBar cbar in ownerBarCollection)
            {
                // Walks the bars in list order: a bar overlapping the previous one is pushed right
                // to touch it, while a bar further right keeps its position, so gaps are kept.
                if (cbar.Left <= currXDef)
                {
                    cbar.Left = currXDef;
                }
                else
                {
                    currXDef = cbar.Left;
                }
                currXDef = currXDef + cbar.Width;
            }
        }

        public int OrganizeBars( CommandBar bar, int posWhereToInsert)
        {
            int insertedIndex = -1;
            int barIndex = 0;		// to hold the position
            int currXDef = 0;

            // simply put the bars tight together and let us sell it to the customer
            if (ownerBarCollection.Count < 1)
            {
                insertedIndex = 0;
                return insertedIndex;
            }

            foreach (CommandBar bar_ in ownerBarCollection)
            {
                // The new bar is placed only when the running x equals the requested position
                // exactly; a position that falls between bar edges never places it, and -1 is
                // returned.
                if ( currXDef == posWhereToInsert )
                {
                    bar.Left = currXDef;
                    currXDef += bar.Width;
                    insertedIndex = barIndex;
                }

                if ( bar_.Left <= currXDef )
                {
                    bar_.Left = currXDef;
                }
                else
                {
                    currXDef = bar_.Left;
                }
                currXDef = currXDef + bar_.Width;
                barIndex ++;

                // Checked again after each bar so the bar can go right after it; the index then
                // means "insert after this bar".
                if ( currXDef == posWhereToInsert )
                {
                    bar.Left = currXDef;
                    currXDef += bar.Width;
                    insertedIndex = barIndex;
                }
                
            }

            if (insertedIndex > -1) 
                PositionBarIntoGap(bar);

            return insertedIndex;
        }

        private int GetXBefore(CommandBar bar)
        {
            CommandBar lastBar = null;
            int xPos = 0;
            int yPos = 0;
            int barIndex = 0;		// to hold the position

            if (ownerBarCollection.Count < 1)
            {
                return xPos;
            }

            foreach (CommandBar fromBar in ownerBarCollection)
            {
                // Each test area runs from the midpoint of the previous bar to the midpoint of
                // this bar, so dropping onto the left half of a bar inserts before it.
                if (new Rectangle(xPos, yPos, fromBar.Bounds.X + fromBar.Bounds.Width / 2 - xPos, fromBar.Bounds.Height).Contains(new Point(bar.Bounds.Left, bar.Bounds.Top)))
                {
                    if (lastBar == null)
                    {
                        return xPos;
                    }
                    else
                    {
                        return lastBar.Right;
                    }
                }
                else
                {
                    lastBar = fromBar;
                    barIndex++;
                    // The next area starts one pixel before this bar's midpoint, so neighbouring
                    // areas overlap by one pixel.
                    xPos = fromBar.Bounds.X + fromBar.Bounds.Width / 2 - 1;
                    yPos = fromBar.Bounds.Top;
                }
            }

            if (lastBar != null)
            {
                // Past the last bar's midpoint, the drop goes right after the last bar.
                if (new Rectangle(xPos, yPos, Parent.Width, lastBar.Bounds.Bottom).Contains(new Point(bar.Bounds.Left, bar.Bounds.Top)))
                {
                    return lastBar.Right;
                }
            }

            return xPos;
        }
        private int GetXAfter(int barRight)
        {
            int retval = Parent.Width;

            foreach (CommandBar fromBar in ownerBarCollection)
            {
                // Finds the nearest bar left edge at or after the given x; the parent width is the
                // limit when there is no such bar.
                if ((fromBar.Left >= barRight) && (fromBar.Left < retval))
                {
                    retval = fromBar.Left;
                }
            }

            return retval;
        }

        /// <summary>
        /// return itself when the mouse is located over it
        /// situation: this.DoDragDrop/IDataObject  across DockTop and DockBottom
        /// Remarks: there are two types of drag & drop used in our product:
        ///       this.DoDragDrop/IDataObject and bar.Dock = DockStyle.Top
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpref/html/frlrfsystemwindowsformscontrolclassdodragdroptopic2.asp
        /// </summary>
        /// <returns></returns>
        public ToolBarContainer OverContainer()
        {   
            Point mousePos = Cursor.Position;
            if (OverContainer(mousePos) == true)
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// relies on ownerForm != null -> null means container is not visible
        /// </summary>
        /// <param name="CursorPos">position of the cursor</param>
        /// <returns>true if the CursorPos is over the container</returns>
        public bool OverContainer( Point CursorPos )
        {
            Rectangle thisBounds = this.Bounds;
            // Returns false when ownerForm is null; the constructor sets it to null and nothing
            // shown assigns it.
            if (ownerForm == null)
            {
                return false;
            }
            Rectangle thisScreenRect = ownerForm.RectangleToScreen(thisBounds);
            // The hit area reaches 10 pixels beyond each edge, so drops just outside the strip
            // still count as over it.
            if (thisScreenRect.Left - 10 <= CursorPos.X && 
                thisScreenRect.Right + 10 >= CursorPos.X && 
                thisScreenRect.Top - 10 <= CursorPos.Y &&
                thisScreenRect.Bottom + 10 >= CursorPos.Y
                )
            {
                return true;
            }
            return false;
        }
        #endregion Methods

        public void Add(ToolBar bar)
        {
            // Each toolbar gets its own CommandBar, which is added to the collection before the
            // toolbar is put into it.
            CommandBar cbar = new CommandBar(this.ownerForm);
            ownerBarCollection.Add(cbar);
            cbar.Add(bar);
        }
        #region Fields

        private BarCollection ownerBarCollection;
        private System.Windows.Forms.Form ownerForm;

        #endregion Fields

    }//end class

}
