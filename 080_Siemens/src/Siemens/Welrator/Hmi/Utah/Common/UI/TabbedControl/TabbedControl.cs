using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.TabbedControl
{
    /// <summary>
    /// Delegate to fire the MouseDown or MouseUp events about the changes of the controls
    /// </summary>
    public delegate void TabbedEventHandler(object sender, TabbedEventArgs e);


    /// <summary>
    /// Class that provides the method to create a control similar to the tabbed control of Excel
    /// </summary>
    public class TabbedControl : UTAHControl
    {

        #region Fields

        private ArrayList arrFrames = new ArrayList();
        private ArrayList sortList = new ArrayList();
        private TabbedComparer iComparer = new TabbedComparer();
        private System.ComponentModel.Container components; 
        private Image imageControl;
        private Icon iconDefault;

        private bool bFlagDown = true;

        private const int defOffset = 4; 
        private int indexActiveImage;
        private int indexPreviousImage;

        private string keyPreviousTab;

        private TabbedActions firstClicked = TabbedActions.None;

        private Font fontActive;

        private bool activeTabisBold;
        
        private bool showIcon;

        private bool bFlagNewTabIsSelected;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when I have a MouseDown or MouseUp on a tab
        /// </summary>
        public event TabbedEventHandler OnTabClickedEvent;

        #endregion

        #region Constructor
        
        /// <summary>
        /// Constructor of TabbedControl
        /// </summary>
        public TabbedControl() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            BackColor = Colors.TabPanelBackground;
            
            activeTabisBold = false;

            showIcon = true;

            fontActive = FontGenerator.GenerateFont(Font, Font.Style | FontStyle.Bold);

            Visible = false;

            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);

            this.Text = "UtahTabbedControl";
           
            SetDefaultIcon();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the number of the tabs in the TabbedControl 
        /// </summary>
        public int CountFrames
        {
            get { return this.arrFrames.Count; }
        }


        /// <summary>
        /// Set or get if I want to draw the tab down or up.
        /// </summary>
        public bool ModeDraw
        {
            get { return this.bFlagDown; }
            set
            {
                this.bFlagDown = value;
            }
        }

        /// <summary>
        /// Set the image that will be drawn with current name
        /// </summary>
        public bool ShowIcon
        {
            get 
            { 
                return this.showIcon; 
            }
            set 
            {
                this.showIcon = value;
            }
        }

        /// <summary>
        /// True active tab name should be bold, false otherwise
        /// </summary>
        public bool ActiveTabisBold
        {
            get
            {
                return this.activeTabisBold;
            }
            set
            {
                this.activeTabisBold = value;
            }
        }

        public Font FontActive
        {
            get
            {
                if (this.activeTabisBold)
                {
                   return this.fontActive;
                }
                return Font;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Add a new tab in the tabbed control
        /// </summary>
        /// <param name="keyFrame">Key to identify the tab</param>
        /// <param name="textFrame">Text of the name of the tab</param>
        /// <param name="iconTab">Icon that I should draw with the current name</param>
        public void AddNewTabbedFrame(string keyFrame, string textFrame, Icon iconTab)
        {
            if (!this.Visible)
            {
                this.Visible = true;
            }

            TabbedClass newTab = GetTabByKey(keyFrame);

            if (newTab == null)
            {
                newTab = new TabbedClass(keyFrame, textFrame, this);
                if (this.ShowIcon)
                {
                    if (iconTab == null)
                    {
                        newTab.IconTab = this.iconDefault;
                    }
                    else
                    {
                        newTab.IconTab = iconTab;
                    }
                }
                else
                {
                    newTab.IconTab = null;
                }

                this.arrFrames.Add(newTab);

                this.sortList.Clear();

                this.sortList.AddRange(this.arrFrames);

                // The width pass walks this copy sorted by name width, while arrFrames keeps the
                // order of adding, which is the order tabs are drawn and indexed in.
                this.sortList.Sort(this.iComparer);
            }

            // The tab that was active becomes the previous one, and its key is kept so it can be
            // found again after removals shift indexes.
            indexPreviousImage = indexActiveImage >= 0 ? indexActiveImage : 0;

            TabbedClass previousTab = this.arrFrames[this.indexPreviousImage] as TabbedClass;

            keyPreviousTab = previousTab != null ? previousTab.TabID : string.Empty;

            // The active index always moves to the last tab in the list, even when the key already
            // existed and no tab was added.
            indexActiveImage = arrFrames.Count - 1;

            RedrawAllTabs();

            InvalidateControl(true);
        }

        /// <summary>
        /// Remove the tab from TabbedControl
        /// </summary>
        /// <param name="keyTab">Key to identify the tab</param>
        /// <returns>Returns true if the key has removed from TabbedControl, otherwise returns false.</returns>
        public bool RemoveTabByKey(string keyTab)
        {
            bool bFinded = false;

            TabbedClass tabToRemove = GetTabByKey(keyTab);
            
            if (tabToRemove != null)
            {
                bFinded = true;

                int idxTabToRemove = this.arrFrames.IndexOf(tabToRemove);

                RemoveTab(idxTabToRemove);

                this.sortList.Clear();

                this.sortList.AddRange(this.arrFrames);

                this.sortList.Sort(this.iComparer);

                RedrawAllTabs();

                InvalidateControl(true);
            }

            return bFinded;
        }

        /// <summary>
        /// Remove all the tab without that with the key indicated.
        /// </summary>
        /// <param name="keyTab">Key to identify the tab that I want to remain</param>
        /// <returns>Returns true if other tabs has removed.</returns>
        public bool RemoveAdditionalTabs(string keyTab)
        {
            bool bFinded = false;

            TabbedClass tab = GetTabByKey(keyTab);

            if (tab != null)
            {
                bFinded = true;

                // The other tabs are disposed and sortList is rebuilt, so widths are worked out
                // against the remaining tab only.
                foreach (object other in this.arrFrames)
                {
                    IDisposable otherTab = other as IDisposable;

                    if (other != tab && otherTab != null)
                    {
                        otherTab.Dispose();
                    }
                }

                this.arrFrames.Clear();

                this.arrFrames.Add(tab);

                this.sortList.Clear();

                this.sortList.Add(tab);

                this.indexPreviousImage = 0;

                this.keyPreviousTab = string.Empty;

                this.indexActiveImage = 0;

                RedrawAllTabs();

                InvalidateControl(true);
            }

            return bFinded;
        }

        /// <summary>
        /// Change Name of the tab that I have the indicated key.
        /// </summary>
        /// <param name="keyTab">Key to identify the tab that I want to change the name</param>
        /// <param name="newName">It is the new name that I want to assign to this tab</param>
        /// <returns>Returns true if the key has found in the arrFrames tabs.</returns>
        public bool ChangeNameFrame(string keyTab, string newName)
        {
            bool bFinded = false;

            TabbedClass tab = GetTabByKey(keyTab);

            if (tab != null)
            {
                bFinded = true;

                tab.NameTab = newName;

                tab.SetNewImages();

                InvalidateControl(true);
            }

            return bFinded;
        }



        /// <summary>
        /// Set the tab as Selected
        /// </summary>
        /// <param name="keyTab">key to identify the tab</param>
        /// <returns>Returns true if the key has found in the arrFrames tabs.</returns>
        public bool ActiveIndexByKey(string keyTab)
        {
            bool bFinded = false;

            TabbedClass tab = GetTabByKey(keyTab);

            if (tab != null)
            {
                bFinded = true;

                int newIdxActive = this.arrFrames.IndexOf(tab);

                // Repainting is skipped when the tab is already active.
                if (newIdxActive != this.indexActiveImage && newIdxActive != -1)
                {
                    this.indexActiveImage = newIdxActive;

                    InvalidateControl(true);
                }
            }

            return bFinded;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IDisposable tempTab = null;
                
                // Each tab is taken out of the list before being disposed, so the list never holds
                // a disposed tab.
                while (this.arrFrames.Count != 0)
                {
                    tempTab = this.arrFrames[0] as IDisposable;

                    this.arrFrames.RemoveAt(0);

                    if (tempTab != null)
                    {
                        tempTab.Dispose();
                    }
                }

                if (this.imageControl != null)
                {
                    this.imageControl.Dispose();
                    this.imageControl = null;
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }

                if (this.fontActive != null)
                {
                    this.fontActive.Dispose();
                    this.fontActive = null;
                }

                if (this.iconDefault != null)
                {
                    this.iconDefault.Dispose();
                    this.iconDefault = null;
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Event that occurs when I need to paint the control
        /// </summary>
        /// <param name="pe">Arguments</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // The whole strip is drawn into an off-screen bitmap first and then copied in one
            // step, which together with the double-buffer style avoids flicker.
            DrawImageTabbedControl();

            // Copy the temp ("shadow") bitmap to the screen
            if (this.imageControl != null)
            {
                pe.Graphics.DrawImage(this.imageControl, 0, 0,
                    this.imageControl.Width, this.imageControl.Height);
            }
        }

        /// <summary>
        /// Event that occurs when I need to paint the background
        /// </summary>
        /// <param name="e">Arguments</param>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // This does nothing!  We do all background painting ourselves.
            // This also prevents the odd drawing that occurs when resizing the
            // control.
        }

        /// <summary>
        /// Event that occurs when the control has resized
        /// </summary>
        /// <param name="e">Arguments</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The bitmap matches the client size, so it is rebuilt and tabs re-measured on every
            // resize.
            InitRectangles();

            InvalidateControl(true);
        }

        /// <summary>
        /// Event that occurs when the mouse is down
        /// </summary>
        /// <param name="e">Contains the datas of the event</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.bFlagNewTabIsSelected = false;

                // HitTest reports a tab click for any point inside the client area; HitTestTab
                // then picks the tab and falls back to the active index when the point hits no
                // tab.
                this.firstClicked = HitTest(new Point(e.X, e.Y));

                switch (this.firstClicked)
                {
                    case TabbedActions.TabClicked:
                    {
                        //Get the index of the current tab that I have clicked
                        int indexTab = this.HitTestTab(new Point(e.X, e.Y));

                        // Listeners get the key of the clicked tab before the active index
                        // changes, with IsMouseDown true.
                        TabbedEventArgs args = new TabbedEventArgs(((TabbedClass)this.arrFrames[indexTab]).TabID,true);
                        
                        if (this.OnTabClickedEvent != null)
                        {
                            this.OnTabClickedEvent(this, args);
                        }
                        
                        // The strip is repainted only when the click selects a different tab.
                        bFlagNewTabIsSelected = (indexTab != this.indexActiveImage) ? true : false;

                        TabbedClass tabActive = this.arrFrames[this.indexActiveImage] as TabbedClass;

                        this.keyPreviousTab = tabActive != null ? tabActive.TabID : string.Empty;
                        
                        this.indexPreviousImage = this.indexActiveImage;
                        
                        this.indexActiveImage = indexTab;
                        
                        break;
                    }
                    default:
                        break;
                }

                InvalidateControl(bFlagNewTabIsSelected);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Event that occurs when the mouse is up
        /// </summary>
        /// <param name="e">Contains the datas of the event</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            //Arguments of the events.
            TabbedEventArgs args = null;

            if (e.Button == MouseButtons.Left)
            {
                TabbedActions hitPoint = HitTest(new Point(e.X, e.Y));

                // With the || this test holds for almost any index, so it does not by itself keep
                // the lookup below in range.
                if (this.indexActiveImage < this.arrFrames.Count || this.indexActiveImage > 0)
                {
                    TabbedClass tab = this.arrFrames[indexActiveImage] as TabbedClass;

                    switch (hitPoint)
                    {
                        case TabbedActions.TabClicked:
                        {
                            // On mouse up the event reports the tab that is now active, not the
                            // one under the pointer.
                            args = new TabbedEventArgs(tab.TabID, false);
                            
                            if (this.OnTabClickedEvent != null)
                            {
                                this.OnTabClickedEvent(this, args);
                            }
                            
                            break;
                        }
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Name = "TabbedControl";
            Size = new System.Drawing.Size(256, 24);
            Dock = DockStyle.Bottom;
        }

        private TabbedClass GetTabByKey(string keyTab)
        {
            TabbedClass tempTab = null;

            for (int idx = 0; idx < this.arrFrames.Count; idx++)
            {
                TabbedClass temp = this.arrFrames[idx] as TabbedClass;

                // Keys are compared with Equals, so matching is case-sensitive and a null key
                // throws.
                if (temp != null && keyTab.Equals(temp.TabID))
                {
                    tempTab = temp;
                    break;
                }
            }

            return tempTab;
        }

        /// <summary>
        /// Method that fires all the tab to create the new buffer
        /// </summary>
        private void RedrawAllTabs()
        {
            SetWidthAllTabs();

            foreach (TabbedClass tab in this.arrFrames)
            {
                tab.SetNewImages();
            }
        }

        private void DrawImageTab()
        {
            if (this.imageControl != null)
            {
                // Tabs start defOffset pixels in from the left and are laid side by side from
                // their widths.
                int previousXLocation = TabbedControl.defOffset;
                int initialYLocation = 2;
                int secondLineYLocation = imageControl.Height - 2;


                using (Graphics mygraph = Graphics.FromImage(this.imageControl))
                {
                    mygraph.Clear(this.BackColor);
                    
                    using (Pen EnlightPen = new Pen(Colors.TabPanelBackgroundActive))
                    {
                        using (Pen ShadowPen = new Pen(Colors.TabPanelBorderActiveShadow))
                        {
                            using (Pen TabPen = new Pen(Colors.TabPanelBorderActive))
                            {
                                using (Pen BackPen = new Pen(this.BackColor))
                                {
                                    TabbedClass tempTab = null;

                                    // The border lines go along the top when tabs hang down and
                                    // along the bottom otherwise; the tab rectangles move down 1
                                    // px in the second case.
                                    if (this.bFlagDown)
                                    {
                                        mygraph.DrawLine(EnlightPen, 0, 0, imageControl.Width, 0);
                                        mygraph.DrawLine(EnlightPen, 0, 1, imageControl.Width, 1);
                                        mygraph.DrawLine(ShadowPen, 0, initialYLocation, imageControl.Width, initialYLocation);
                                    }
                                    else
                                    {
                                        mygraph.DrawLine(TabPen, 0, secondLineYLocation, imageControl.Width, secondLineYLocation);
                                        mygraph.DrawLine(EnlightPen, 0, (secondLineYLocation + 1), imageControl.Width, (secondLineYLocation + 1));

                                    }


                                    for (int idx = 0; idx < this.arrFrames.Count; idx++)
                                    {

                                        tempTab = this.arrFrames[idx] as TabbedClass;

                                        // A tab without both images is neither drawn nor given a
                                        // rectangle, so it takes no space and cannot be hit.
                                        if (tempTab.ImageActiveTab != null && tempTab.ImageTab != null)
                                        {
                                            int currentWidth = tempTab.ImageTab.Width;
                                            
                                            if (this.bFlagDown)
                                            {
                                                tempTab.RectangleTab = new Rectangle(previousXLocation,
                                                    initialYLocation,
                                                    tempTab.ImageTab.Width,
                                                    tempTab.ImageTab.Height);
                                            }
                                            else
                                            {
                                                tempTab.RectangleTab = new Rectangle(previousXLocation,
                                                    initialYLocation + 1,
                                                    tempTab.ImageTab.Width,
                                                    tempTab.ImageTab.Height);

                                            }

                                            Image imageDraw = null;
                                            
                                            if (idx == this.indexActiveImage)
                                            {
                                                imageDraw = tempTab.ImageActiveTab;
                                                
                                                // A line in the back colour just left of the active
                                                // tab blends its edge into the strip.
                                                mygraph.DrawLine(BackPen, previousXLocation - 1, initialYLocation + 1, previousXLocation - 1, imageControl.Height - 2);
                                            }
                                            else
                                            {
                                                imageDraw = tempTab.ImageTab;
                                            }

                                            if (imageDraw != null)
                                            {
                                                mygraph.DrawImage(imageDraw, tempTab.RectangleTab);
                                            }

                                            // The rectangle set here is what HitTestTab tests
                                            // clicks against, so hit areas follow the last paint.
                                            previousXLocation = previousXLocation + currentWidth;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
         
        /// <summary>
        /// Method that create the image passed as argument on the TabbedControl
        /// </summary>
        private void DrawImageTabbedControl()
        {
            if (ClientSize.Width > 0)
            {
                if (ClientSize.Height > 0)
                {
                    using (Graphics mygraph = Graphics.FromImage(this.imageControl))
                    {
                        mygraph.Clear(this.BackColor);
                        
                        DrawImageTab();

                        mygraph.DrawImage(this.imageControl, 0, 0, this.imageControl.Width, this.imageControl.Height);

                    }
                }
            }
        }

        /// <summary>
        /// Command used when I clicked on the control
        /// </summary>
        /// <param name="mPoint">The point where the mouse should be downed</param>
        private TabbedActions HitTest(Point mPoint)
        {
            TabbedActions tempState = TabbedActions.None;

            if (this.ClientRectangle.Contains(mPoint))
            {
                tempState = TabbedActions.TabClicked;
            }

            return tempState;
        }

        /// <summary>
        /// Test if the point that is passed like argument, is on a tab, and in which tab.
        /// </summary> 
        /// <param name="mPoint">The point where the mouse should be downed</param>
        /// <returns>The index with the point where there is the tab or the Active Index</returns>
        private int HitTestTab(Point mPoint)
        {
            int indexTab = this.indexActiveImage;

            for (int idx = 0; idx < this.arrFrames.Count; idx++)
            {

                TabbedClass tempTab = this.arrFrames[idx] as TabbedClass;

                if (tempTab != null)
                {
                    if (tempTab.RectangleTab.Contains(mPoint))
                    {
                        indexTab = idx;
                        break;
                    }
                }
            }

            return indexTab;

        }

        /// <summary>
        /// Method that initializes the rectangles for the tab buttons in the designer
        /// </summary>
        private void InitRectangles()
        {
            if (ClientSize.Width != 0 && ClientSize.Height != 0)
            {
                if (this.imageControl != null)
                {
                    imageControl.Dispose();
                }

                // A zero width or height would make the Bitmap constructor throw, hence the check
                // above.
                imageControl = new Bitmap(ClientSize.Width, ClientSize.Height);

                RedrawAllTabs();
            }
        }

        /// <summary>
        /// Method to solve the problem of redrawing the right UI 
        /// </summary> 
        private void InvalidateControl(bool bInvalideteTab)
        {
            // The bitmap must exist before painting makes sense, and Update forces the repaint now
            // instead of waiting for the message queue.
            if (this.imageControl != null & bInvalideteTab)
            {
                Invalidate(this.ClientRectangle);
                Update();
            }
        }

        private void SetDefaultIcon()
        {
            if (this.iconDefault == null)
            {
                //Code used for loading an embedded assembly
                Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                    "Siemens.Welrator.Hmi.Utah.Common.UI.TabbedControl.OpenFolder.ico");

                if (iconStream != null)
                {
                    //Create an icon with the embedded one
                    this.iconDefault = new Icon(iconStream, 16, 16);

                    iconStream.Close();
                }
            }
        }

        private void SetWidthAllTabs()
        {
            // Tabs are sized narrowest name first, each taking at most an even share of what is
            // left. Example: 200 px free and 4 tabs gives 50 each; a first tab needing 30 leaves
            // 170 for 3, about 56 each.
            int freeSpace = this.ClientRectangle.Width - TabbedControl.defOffset*2;

            for (int idx = 0; idx < this.sortList.Count; idx++)
            {
                TabbedClass tempTab = sortList[idx] as TabbedClass;

                // Dividing by the tabs still to place hands space saved by a narrow tab to the
                // wider ones after it.
                int freeSpacePersonTab = freeSpace/(this.sortList.Count - idx);

                // Without an icon, 2 px stands in for the icon width.
                int iconWidth = tempTab.IconTab == null ? 2 : tempTab.IconTab.Width;

                int minWidth = freeSpacePersonTab - 8 - iconWidth;

                // A name that fits is given its own width plus 8 px padding and the icon; anything
                // else is cut to the share.
                tempTab.WidthTab = (tempTab.WidthName < minWidth) ? (tempTab.WidthName + 8 + iconWidth) : freeSpacePersonTab;

                freeSpace = freeSpace - tempTab.WidthTab;
            }
        }

        private void RemoveTab(int idxRemoveTab)
        {
            // The tab is taken from the list before being disposed and before widths are worked
            // out again.
            IDisposable tempTabRemoved = this.arrFrames[idxRemoveTab] as IDisposable;

            this.arrFrames.RemoveAt(idxRemoveTab);

            if (tempTabRemoved != null)
            {
                tempTabRemoved.Dispose();
            }

            this.RedrawAllTabs();
            
            // After removal the previously active tab is selected again when it still exists,
            // otherwise the last tab.
            this.indexActiveImage = this.CheckForValidIndex();

            if (this.indexActiveImage < 0)
            {
                this.indexPreviousImage = 0;
                return;
            }

            TabbedEventArgs args = null;
            
            // Listeners are told which tab became active, as a mouse-down event.
            args = new TabbedEventArgs(((TabbedClass)this.arrFrames[this.indexActiveImage]).TabID,true);

            if (this.OnTabClickedEvent != null)
            {
                this.OnTabClickedEvent(this, args);
            }
            
            // The previous index is set to the tab just before the new one, clamped at 0, not to
            // the removed tab.
            indexPreviousImage = indexActiveImage - 1 < 0 ? 0 : indexActiveImage - 1;

            InvalidateControl(true);
        }

        private int CheckForValidIndex()
        {
            int lastValidIndex = -1;
         
            if (this.arrFrames.Count != 0)
            {
                TabbedClass tempTab = this.GetTabByKey(this.keyPreviousTab);
                
                lastValidIndex = tempTab != null ? this.arrFrames.IndexOf(tempTab) : -1;
                
                // If the previous key is no longer there, the last tab in the list is used.
                lastValidIndex = lastValidIndex < 0 ? this.arrFrames.Count - 1 : lastValidIndex;

            }
            else
            {
                // Hiding the control when its last tab goes mirrors AddNewTabbedFrame showing it
                // again.
                this.Visible = false;
            }

            return lastValidIndex;
        }

        #endregion


    }

    //Helper class to order the tab by width
    class TabbedComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Orders tabs by name width only; equal widths and non-tab objects compare as 0, so their
        /// order after sorting is not fixed.
        /// </summary>
        int System.Collections.IComparer.Compare(object x, object y)
        {
            TabbedClass tabX = x as TabbedClass;
            TabbedClass tabY = y as TabbedClass;

            int tempResult = 0; 

            if(tabX != null && tabY != null)
            {
                if (tabX.WidthName < tabY.WidthName)
                {
                    tempResult = -1;
                }
                else if (tabX.WidthName > tabY.WidthName)
                {
                    tempResult = 1;
                }
            }

            return tempResult;
        }
    }

    #region EventArgs

    /// <summary>
    /// Class that provides the data for the events on TabbedControl 
    /// </summary>
    public class TabbedEventArgs : EventArgs
    {
        #region Fields
        //Variables to hold the current datas
        private string nameTab;
        private bool isMouseDown;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor of class
        /// </summary>
        /// <param name="nameTab">Name of the current tab</param>
        /// <param name="isMouseDown">true if the event is MouseDown, false otherwise</param>
        public TabbedEventArgs(string nameTab, bool isMouseDown)
        {
            this.nameTab = nameTab;
            this.isMouseDown = isMouseDown;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get the name of the tab,
        /// This is the Key of the TabbedClass Element.
        /// </summary>
        public string NameTab
        {
            get { return this.nameTab; }
        }

        /// <summary>
        /// Returns true if the Nature of the event is MouseDown, false otherwise
        /// </summary>
        public bool IsMouseDown
        {
            get { return this.isMouseDown; }
        }
        #endregion
    }
    #endregion
}
