using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Views;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using UserControl = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Implementing XtraTabPages as GUI elements in the technical background
    /// </summary>
    public class EditFrame : UserControl, IView, IEditFrame, IFrame, IControl, IResource
    {
        #region Private fields

        #region GlobalServiceObjects

        /// <summary>
        /// Getter of Global Focus Service
        /// </summary>
        private IGlobalFocusService GlobalFocusService =>
            UtahApplication.SnapinContext.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;

        /// <summary>
        /// Global Selection Service object
        /// </summary>
        private IGlobalSelectionService? gss;

        #endregion //GlobalServiceObjects

        /// <summary>
        /// The tab document captions are sometimes shortened
        /// if the characters exceed the maximum possible width
        /// </summary>
        private const int MAX_WIDTH = 200;

        /// <summary>
        /// Notification sent to the parent window
        /// </summary>
        private const int WM_PARENTNOTIFY = 0x0210;

        /// <summary>
        /// Left mouse button pressed
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;

        /// <summary>
        /// Right mouse button pressed
        /// </summary>
        private const int WM_RBUTTONDOWN = 0x0204;

        /// <summary>
        /// Middle mouse button pressed
        /// </summary>
        private const int WM_MBUTTONDOWN = 0x0207;

        /// <summary>
        /// Current cursor
        /// </summary>
        private Cursor lastCursor;

        /// <summary>
        /// View
        /// </summary>
        private IView? viewI;

        /// <summary>
        /// Editmanager
        /// </summary>
        private readonly EditManager editManager;

        /// <summary>
        /// Is the release already running
        /// </summary>
        private bool bRelease;

        /// <summary>
        /// HmiObject associated with this frame
        /// </summary>
        private IHmiObject? folderFrame;

        /// <summary>
        /// Zugehöriger Tab (Falls Docking and Tabbed Windows verwendet wird)
        /// </summary>
        private BaseDocument? document;

        /// <summary>
        /// Die Tabcaption soll zuweilen variiert werden (-->Renamemodus)
        /// </summary>
        private string textTab = string.Empty;

        /// <summary>
        /// Resource id
        /// </summary>
        private string resID = string.Empty;

        /// <summary>
        /// Type name of the associated view
        /// </summary>
        private string viewTypeFrame = string.Empty;

        /// <summary>
        /// Type des Snapins dem dieser EditFrame zugeordnet ist
        /// </summary>
        private Type snapInType;
        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor:
        /// - set the wait cursor
        /// - store the edit manager and the resource id
        /// </summary>
        /// <param name="resID">Resource id</param>
        /// <param name="editManager"></param>
        public EditFrame(string resID, EditManager editManager)
        {
            // The wait cursor stays until SetView binds a view or the frame is disposed, and both
            // of those restore the saved cursor.
            SetWaitCursor();
            this.editManager = editManager;
            this.resID = resID;
        }

        /// <summary>
        /// Change tab image when snapin image is changed 
        /// </summary>
        public void RefreshTabImage()
        {
            if (folderFrame != null && document != null)
            {
                var image = editManager.GetImageFormSnapIn(folderFrame);
                document.Image = image;
            }
        }

        /// <summary>
        /// Title of the associated view
        /// </summary>
        public override string Text
        {
            get => textTab;
            set
            {
                // An empty textTab means the caption has never been set. If no tab document exists
                // yet, the first assignment creates it. Later assignments only rename it.
                if (string.IsNullOrEmpty(textTab))
                {
                    if (document != null)
                    {
                        using var g = CreateGraphics();
                        // Captions are shortened to fit MAX_WIDTH pixels in this control's font,
                        // so a long name cannot widen the tab.
                        var caption = ShortLongStringHelper.SetShortName(value, MAX_WIDTH, Font, g, 30, 3);
                        document.Caption = caption;
                    }
                    else
                    {
                        Image? imageTab = null;
                        if (folderFrame != null)
                        {
                            imageTab = editManager.GetImageFormSnapIn(folderFrame);
                        }

                        // The tab image is looked up before AddDocument so it can be applied to
                        // the new document straight away.
                        document = editManager.TabbedView.AddDocument(this, value);
                        document.Image = imageTab;
                    }
                }
                else
                {
                    // Renaming to the same text is skipped, which avoids a needless caption update
                    // and menu rename.
                    if (!value.Equals(textTab))
                    {
                        if (document != null)
                        {
                            using var g = CreateGraphics();
                            var caption = ShortLongStringHelper.SetShortName(value, MAX_WIDTH, Font, g, 30, 3);
                            document.Caption = caption;
                        }

                        editManager.RenameMenuItemText(resID);
                    }
                }
                // Tooltips are only set on tabbed Document instances that have a folder frame.
                if (document is Document documentTab && folderFrame != null)
                {
                    var tooltip = editManager?.NameService?.GetFullDisplayPath(folderFrame);

                    if (folderFrame.InternalName.Equals("User Dictionary"))
                    {
                        // For these objects the display path does not include the name, so the new
                        // text is appended as the last path segment.
                        tooltip = tooltip + "\\" + value;
                    }
                    else if (folderFrame.InternalName.Equals("VersionStoreObject"))
                    {
                        // The last two path segments are dropped and replaced by the new text. For
                        // example, "A\B\C\D" becomes "A\B\" plus the value.
                        tooltip = tooltip.Substring(0, tooltip.LastIndexOf("\\"));
                        tooltip = tooltip.Substring(0, tooltip.LastIndexOf("\\") + 1);
                        tooltip = tooltip + value;
                    }

                    documentTab.Tooltip = tooltip;
                }
                // An empty value is stored as a single space, so a later assignment is treated as
                // a rename rather than as first-time tab creation.
                textTab = value == string.Empty ? " " : value;
            }
        }
        #endregion

        #region Editor/Framerelated Methods

        #region IResource
        /// <summary>
        /// Resource iD equals resource id of view
        /// </summary>
        string IResource.ID
        {
            get
            {
                return resID;
            }
        }

        /// <summary>
        /// Resource Type
        /// </summary>
        ResourceType IResource.Type
        {
            get
            {
                return ResourceType.GUI;
            }
        }

        /// <summary>
        /// Release Edit Frame
        /// </summary>
        void IResource.Release()
        {
            // This guards against re-entry while the view is being asked to close or is closing.
            if (bRelease)
            {
                return;
            }

            bRelease = true;

            var bCanClose = true;
            if (viewI != null)
            {
                bCanClose = viewI.CanClose();
            }

            if (bCanClose)
            {
                // The snap-in type is read before Close, because the view may drop its snap-in
                // when it closes.
                Type type = null;

                var bFrameClosed = true;
                if (viewI != null)
                {
                    if (viewI.SnapIn != null)
                    {
                        type = viewI.SnapIn.GetType();
                    }

                    // If the view refuses to close, the tab, menu item and resource are all kept.
                    bFrameClosed = viewI.Close();   // Release resources used by view
                }

                if (bFrameClosed)
                {
                    if (editManager != null)
                    {
                        // remove menu item and resource before removing page...slidemanager uses resource
                        editManager.RemoveMenuItem(resID);

                        // Without a snap-in type, the resource is not removed from the resource
                        // manager; only the menu item and page are removed.
                        if (null != type)
                        {
                            editManager.ResourceManager.RemoveResource(resID, type);
                        }

                        editManager.RemovePage(this);
                    }

                    // The tab document is disposed after the page is removed from the edit
                    // manager. The layout manager is then updated so the tab strip redraws without
                    // it.
                    document?.Dispose();

                    editManager?.TabbedView?.Manager?.Update();

                    Dispose();
                }
            }

            // When the close was refused, the guard is reset so a later Release can try again.
            // After disposal the flag is left set, so a disposed frame ignores further releases.
            if (!IsDisposed)
            {
                bRelease = false;
            }
        }
        #endregion // IResource

        #region IEditFrame

        /// <summary>
        /// Get and set SnapIn type.
        /// </summary>
        public Type SnapInType
        {
            get
            {
                return snapInType;
            }
            set
            {
                snapInType = value;
            }
        }
        /// <summary>
        /// Get reference to parent.
        /// </summary>
        public IControl? Parent
        {
            get
            {
                return null;      // framemanager has in principle no predecessor control
            }
            set
            {
                // no effect for the time being
            }
        }

        #region IView
        /// <summary>
        /// Is Close of associated View allowed
        /// </summary>
        /// <returns></returns>
        bool IView.CanClose()
        {
            if (viewI != null)
            {
                return viewI.CanClose();
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Close associated View
        /// </summary>
        /// <returns>true if closed</returns>
        bool IView.Close()
        {
            if (viewI != null)
            {
                return viewI.Close();
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Get the associated control (only the real FormControl has none)
        /// </summary>
        Control IView.Control
        {
            get
            {
                if (viewI != null)
                {
                    return viewI.Control;
                }

                return null;
            }
        }

        /// <summary>
        /// Get the associated snapin
        /// </summary>
        ISnapIn? IView.SnapIn
        {
            get
            {
                if (viewI != null)
                {
                    if (viewI.SnapIn != null)
                    {
                        return viewI.SnapIn;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Get the associated service provider
        /// </summary>
        IServiceProvider? IView.ServiceProvider
        {
            get
            {
                if (viewI != null)
                {
                    if (viewI.ServiceProvider != null)
                    {
                        return viewI.ServiceProvider;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Select the page in the tab control (only relevant for TabbedView layout)
        /// </summary>
        void IEditFrame.SelectTab()      // change the curpage counter
        {
            if (viewI != null)
            {
                var result = false;
                if (Document != null)
                {
                    // Selection events are raised only if the tabbed view actually activated this
                    // frame's document.
                    result = ((IBaseViewController)editManager.TabbedView.Controller).Activate(Document);
                }

                if (result)
                {
                    if (!EditManager.SuppressViewSelected)
                    {
                        var viewEvArgs = new ViewSelectedEventArgs(viewI);

                        InformGlobalSelectionServiceDirectly(this, viewEvArgs);

                        editManager.OnSelectEditFrame(this, viewEvArgs, true);

                        // Global selection and the edit manager are still updated during a UI
                        // freeze; only the ViewSelectedEvent broadcast is skipped.
                        if (!UIFreezeHandler.IsUIFreezeActive)
                        {
                            editManager.EventManager["ViewSelectedEvent"].Targets.Invoke(this, viewEvArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get and set folder frame.
        /// </summary>
        IHmiObject IEditFrame.FolderFrame
        {
            get
            {
                return folderFrame;
            }
            set
            {
                folderFrame = value;
                // Before the tab document exists, the image is not applied here; the Text setter
                // applies it when it creates the document.
                if (document != null)
                {
                    Image imageTab = null;
                    if (folderFrame != null)
                    {
                        imageTab = editManager.GetImageFormSnapIn(folderFrame);
                    }
                    document.Image = imageTab;
                }
            }
        }

        /// <summary>
        /// Get and set view type frame.
        /// </summary>
        [Browsable(false)]
        string? IEditFrame.ViewTypeFrame
        {
            get
            {
                return viewTypeFrame;
            }
            set
            {
                viewTypeFrame = value;
            }
        }

        /// <summary>
        /// Close Edit Frame
        /// </summary>
        /// <param name="selPage"></param>
        void IEditFrame.CloseEditFrame(IView selPage)
        {
            editManager.CloseTab(selPage as EditFrame);
        }
        #endregion
        #endregion

        #region IFrame
        /// <summary>
        /// Associated view
        /// </summary>
        IView? IFrame.AssociatedView
        {
            get
            {
                return viewI;
            }
        }

        /// <summary>
        /// Brings view into frame
        /// </summary>
        /// <param name="inView">View to show</param>
        void IFrame.SetView(IView inView)
        {
            // Bind view
            Control viewCtl = inView.Control;
            if (viewCtl != null)
            {
                // The view control is detached from any previous parent before its docking and
                // visibility are changed.
                viewCtl.Parent = null;

                if (viewCtl is Form formCtl)
                {
                    // A Form has to stop being top-level before it can be placed inside this
                    // control.
                    formCtl.TopLevel = false;
                    formCtl.FormBorderStyle = FormBorderStyle.None;
                }
                viewCtl.Dock = DockStyle.Fill;
                viewCtl.Visible = true;
                viewCtl.Parent = this;
                viewI = inView;

                viewTypeFrame = inView.GetType().Name.ToString();

                // Selection notifications are wrapped in BeginUpdate/EndUpdate so the tabbed view
                // can batch its layout changes.
                editManager.TabbedView.BeginUpdate();
                var viewEvArgs = new ViewSelectedEventArgs(inView);

                InformGlobalSelectionServiceDirectly(this, viewEvArgs);

                editManager.OnSelectEditFrame(this, viewEvArgs, true);

                editManager.EventManager["ViewSelectedEvent"].Targets.Invoke(this, viewEvArgs);

                editManager.TabbedView.EndUpdate();
            }

            // The cursor is restored even when the view has no control.
            ResetWaitCursor();
        }
        #endregion
        #endregion

        #region Internal properties

        /// <summary>
        /// The Documentversion of this Frame for TabbedView-Layout --> DevExpress
        /// </summary>
        internal BaseDocument Document
        {
            get => document;
            set => document = value;
        }
        #endregion

        #region Handler
        /// <summary>
        /// Handles form dispose
        /// </summary>
        /// <param name="disposing">true if disposing all</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ResetWaitCursor();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Re-route event
        /// </summary>
        /// <param name="e">Args</param>
        protected override void OnResize(EventArgs e)
        {
            // Hidden frames skip base resize handling, so layout work for them is deferred until
            // they become visible.
            if (Visible)    //Resize only visible EditFrames
            {
                base.OnResize(e);
            }
        }

        /// <summary>
        /// Handle paint event
        /// </summary>
        /// <param name="pe">Event args</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            using (var Brush = new SolidBrush(SystemColors.ControlDark))
            {
                using (var pb = new Pen(Brush, 1))
                {
                    // The rectangle is inset by one pixel so its right and bottom edges fall
                    // inside the client area.
                    pe.Graphics.DrawRectangle(pb, 0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
                }
            }

            base.OnPaint(pe);
        }

        /// <summary>
        /// Empty window message queue
        /// </summary>
        /// <param name="m">Message</param>
        [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeRedundant", Justification = "Overrides UserControl.WndProc")]
        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, so child clicks are processed before the
            // frame-selection checks below.
            base.WndProc(ref m);

            // WM_PARENTNOTIFY arrives here when a mouse button is pressed on a child control. The
            // low word of WParam holds the mouse message.
            if (m.Msg == WM_PARENTNOTIFY)
            {
                if ((m.WParam.ToInt32() == WM_MBUTTONDOWN) ||
                    (m.WParam.ToInt32() == WM_LBUTTONDOWN) ||
                    (m.WParam.ToInt32() == WM_RBUTTONDOWN))
                {
                    // Active slides are reset only when the main frame holds focus.
                    if (editManager.FrameManager.mainFrame.ContainsFocus)
                    {
                        foreach (FrameControl fc in editManager.FrameManager.ListFrames)
                        {
                            if (fc.ActiveSlide)
                            {
                                fc.ResetSlide();
                            }
                        }
                    }

                    var globalFocusView = GlobalFocusService?.ActiveView;

                    // FrameSelectedEvent is raised only when this frame is not already both the
                    // current edit frame and the active view, which avoids redundant selection
                    // events on repeated clicks.
                    if (!Equals(editManager.CurrentEditFrame) || globalFocusView != this)
                    {
                        var frameSelectedEvArgs = new FrameSelectedEventArgs(this);
                        editManager.EventManager["FrameSelectedEvent"].Targets.Invoke(this, frameSelectedEvArgs);
                    }
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Informs the global focus object directly, without slowing down with event service.
        /// </summary>
        /// <param name="selectedPage">The selected page.</param>
        /// <param name="vea">View selected event args.</param>
        private void InformGlobalSelectionServiceDirectly(object selectedPage, ViewSelectedEventArgs vea)
        {
            // The service is looked up once and cached. If the lookup yields null, it is tried
            // again on the next call.
            gss ??= UtahApplication.SnapinContext.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;

            gss?.SetActiveView(selectedPage, vea);
        }

        /// <summary>
        /// Informs the global focus object
        /// </summary>
        /// <param name="curFrame">Current frame to bind to global focus object</param>
        private void InformGlobalService(EditFrame curFrame)
        {
            if (editManager.EventManager != null)
            {
                var frameSelectedEvArgs = new FrameSelectedEventArgs(curFrame);
                editManager.EventManager["FrameSelectedEvent"].Targets.Invoke(curFrame, frameSelectedEvArgs);
            }
        }

        /// <summary>
        /// Remembers the current cursor and shows the wait cursor.
        /// </summary>
        private void SetWaitCursor()
        {
            lastCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>
        /// Restores the cursor that was current before the wait cursor was set.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void ResetWaitCursor()
        {
            // The saved cursor is cleared after restoring, so a second call does nothing. This
            // matters because both SetView and Dispose call it.
            if (lastCursor != null)
            {
                Cursor.Current = lastCursor;
                lastCursor = null;
            }
        }
        #endregion

        #region Eventhandling

        bool IControl.Visible //only if invisibility muss be intercepted
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        event EventHandler IControl.VisibleChanged
        {
            add
            {
                base.VisibleChanged += value;
            }
            remove
            {
                base.VisibleChanged -= value;
            }
        }

        event EventHandler IControl.DockChanged
        {
            add
            {
                base.DockChanged += value;
            }
            remove
            {
                base.DockChanged -= value;
            }
        }

        event EventHandler IControl.ParentChanged
        {
            add
            {
                base.ParentChanged += value;
            }
            remove
            {
                base.ParentChanged -= value;
            }
        }
        #endregion
    }
}
