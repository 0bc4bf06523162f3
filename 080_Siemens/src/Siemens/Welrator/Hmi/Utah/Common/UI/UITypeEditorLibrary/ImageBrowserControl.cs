/*
 * Provides an image picker used as a property value editor. It lists the image objects from an
 * image manager found through the context's manager host, shows a scaled preview of the selected
 * one, and writes that image back to the edited object. Start clears the list, reads the handle
 * already stored on the target, then enumerates the images sorted by name and preselects the
 * match. User actions (Set, Enter, Clear, new from file, edit, drag-drop, delete) first update
 * actImg and then call SetValueToItem, which pushes the choice into Value and into the target's
 * property storage. SetValueToItem raises the value-changed event when Value differs from
 * oldValue, and uses the context that Start saved in globalTypeContext.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Text;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Implements the help-object interface so the help system can ask for a key and a text for
    /// whichever button lies under the mouse.
    /// </summary>
    public class ImageBrowserControl : TemplateUIEditorControl, IHmiHelpObjectSupport
    {
        /// <summary>
        /// Delegate Method for BeginInvoke
        /// </summary>
        /// <param name="selectedListViewItem"></param>
        private delegate void TemporizeEnsureVisibleDelegate(ListViewItem selectedListViewItem);

        /// <summary>
        /// Value last reported to listeners; SetValueToItem compares Value with it by reference and
        /// raises the change event only when they differ, then stores the new value here.
        /// </summary>
        private object               oldValue;
        /// <summary>
        /// Image currently chosen; null means "no image", which SetValueToItem writes as a null
        /// handle or as HmiObjectHandle.Empty depending on the target kind.
        /// </summary>
        private IHmiImage            actImg;
        /// <summary>
        /// Set after the first successful help registration so that repeated Start calls do not
        /// register the buttons again.
        /// </summary>
        private bool                 initHelp;
        /// <summary>
        /// When true, Start lists only images that ImageAnimator can animate, and NewImage passes
        /// the flag on to the file import.
        /// </summary>
        private bool                 supportGif;
        /// <summary>
        /// Type context captured in Start; SetValueToItem and DeleteSelectedNode copy it back into
        /// typeContext before they write to the target.
        /// </summary>
        private ITypeDescriptorContext globalTypeContext;

        /// <summary>
        /// Cached services, filled lazily by the properties below the first time Context can supply
        /// them.
        /// </summary>
        private IOleEditService        oleEditService;
        private ILanguageSettingsManager     langSettingsMgr;
        private IHmiObjects imageManager;

        /// <summary>
        /// Preview of actImg, always assigned a copy scaled to the box size by GetScaledImage.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox pictureBox1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private HeadLineBar headLineBar2;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button NewImageFromFileButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button SetButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button ListViewButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button ThumbnailViewButton;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button ClearButton;
        /// <summary>
        /// One item per listed image, with the IHmiImage in Tag; label editing is on so F2 renames
        /// the object behind the item.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView listView1;
        /// <summary>
        /// 32x32 thumbnails whose indexes match the item order; filled by Start when the list is
        /// already in icon view, otherwise built on demand by ThumbnailViewButton_Click.
        /// </summary>
        private System.Windows.Forms.ImageList imageListLarge;
        private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button DeleteImageButton;

        /// <summary>
        /// Enables dropping so OnDragOver and OnDragDrop can import images dragged onto the
        /// control.
        /// </summary>
        public ImageBrowserControl(bool supportGif = false)
        {
            this.supportGif = supportGif;

            InitializeComponent();
            AllowDrop = true;
        }

        /// <summary>
        /// Context-bound variant; supportGif stays false and AllowDrop is not changed here.
        /// </summary>
        public ImageBrowserControl(IContext myContext, string myPropertyName)
            : base(myContext, myPropertyName)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // RegisterHelpInterface registered this control with a help service, so unregister
                // it through Context's help service when one is available.
                if (Context != null)
                {
                    IHmiHelp help = Context.GetService(typeof(IHmiHelp)) as IHmiHelp;
                    if (help != null)
                    {
                        help.UnregisterHelp(this);
                    }
                }

                // Drop the references to the manager, image, value and context held by this
                // editor.
                imageManager    = null;
                actImg			= null;
                oldValue		= null;
                globalTypeContext = null;
            }

            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageBrowserControl));
            this.pictureBox1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
            this.SetButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.ClearButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.ThumbnailViewButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.ListViewButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.NewImageFromFileButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            this.listView1 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView();
            this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
            this.headLineBar2 = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HeadLineBar();
            this.DeleteImageButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Gray;
            this.pictureBox1.BorderStyleFlat = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.DoubleClick += new System.EventHandler(this.OnPictureBoxDoubleClick);
            // 
            // SetButton
            // 
            resources.ApplyResources(this.SetButton, "SetButton");
            this.SetButton.IsSelectable = true;
            this.SetButton.Name = "SetButton";
            this.SetButton.Click += new System.EventHandler(this.SetButton_Click);
            // 
            // ClearButton
            // 
            resources.ApplyResources(this.ClearButton, "ClearButton");
            this.ClearButton.IsSelectable = true;
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // ThumbnailViewButton
            // 
            resources.ApplyResources(this.ThumbnailViewButton, "ThumbnailViewButton");
            this.ThumbnailViewButton.IsSelectable = true;
            this.ThumbnailViewButton.Name = "ThumbnailViewButton";
            this.ThumbnailViewButton.Click += new System.EventHandler(this.ThumbnailViewButton_Click);
            // 
            // ListViewButton
            // 
            resources.ApplyResources(this.ListViewButton, "ListViewButton");
            this.ListViewButton.IsSelectable = true;
            this.ListViewButton.Name = "ListViewButton";
            this.ListViewButton.Click += new System.EventHandler(this.ListViewButton_Click);
            // 
            // NewImageFromFileButton
            // 
            resources.ApplyResources(this.NewImageFromFileButton, "NewImageFromFileButton");
            this.NewImageFromFileButton.IsSelectable = true;
            this.NewImageFromFileButton.Name = "NewImageFromFileButton";
            this.NewImageFromFileButton.Click += new System.EventHandler(this.NewImageFromFileButton_Click);
            // 
            // listView1
            // 
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.HideSelection = false;
            this.listView1.LabelEdit = true;
            this.listView1.LargeImageList = this.imageListLarge;
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Sorting = System.Windows.Forms.SortOrder.None;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Tile;
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView1_AfterLabelEdit);
            this.listView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyUp);
            // 
            // imageListLarge
            // 
            this.imageListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.imageListLarge, "imageListLarge");
            this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // headLineBar2
            // 
            this.headLineBar2.Angle = 270;
            resources.ApplyResources(this.headLineBar2, "headLineBar2");
            this.headLineBar2.Level = 2;
            this.headLineBar2.Name = "headLineBar2";
            this.headLineBar2.ShowLine = false;
            // 
            // DeleteImageButton
            // 
            resources.ApplyResources(this.DeleteImageButton, "DeleteImageButton");
            this.DeleteImageButton.IsSelectable = true;
            this.DeleteImageButton.Name = "DeleteImageButton";
            this.DeleteImageButton.Click += new System.EventHandler(this.DeleteImageButton_Click);
            // 
            // ImageBrowserControl
            // 
            this.Controls.Add(this.DeleteImageButton);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.ThumbnailViewButton);
            this.Controls.Add(this.headLineBar2);
            this.Controls.Add(this.SetButton);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ClearButton);
            this.Controls.Add(this.ListViewButton);
            this.Controls.Add(this.NewImageFromFileButton);
            this.Name = "ImageBrowserControl";
            resources.ApplyResources(this, "$this");
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ImageBrowserControl_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on first use from the manager host in Context and then cached; if Context or
        /// the host is missing it returns null and is retried on the next access.
        /// </summary>
        private ILanguageSettingsManager LanguageSettingsManager
        {
            get
            {
                if (langSettingsMgr == null && Context != null)
                {
                    IManagerHost managerHost = Context.GetService(typeof(IManagerHost)) as IManagerHost;
                    if (managerHost != null)
                    {
                        langSettingsMgr = managerHost[TypeResolver.TextLanguageSettings] as ILanguageSettingsManager;
                    }

                }

                return langSettingsMgr;
            }
        }

        /// <summary>
        /// Manager for the TextImage object type, used both to enumerate the existing images and to
        /// create new ones; resolved and cached like LanguageSettingsManager.
        /// </summary>
        private IHmiObjects ImageManager
        {
            get
            {
                if (imageManager == null && Context != null)
                {
                    IManagerHost managerHost = Context.GetService(typeof(IManagerHost)) as IManagerHost;
                    if (managerHost != null)
                    {
                        imageManager = managerHost[TypeResolver.TextImage];
                    }
                }
                return imageManager;
            }
        }

        /// <summary>
        /// Looked up directly as a service in Context and cached once found; used to import images
        /// from a file and to edit them.
        /// </summary>
        private IOleEditService OleEditService
        {
            get
            {
                if (oleEditService == null && Context != null)
                {
                    oleEditService = Context.GetService(typeof(IOleEditService)) as IOleEditService;
                }

                return oleEditService;
            }
        }
        #endregion

        /// <summary>
        /// Called each time the editor opens for a value; rebuilds the whole list and the
        /// preselection from scratch.
        /// </summary>
        public override void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            // Kept separately because the write paths reload typeContext from this copy before
            // they use it.
            globalTypeContext  = typeContext;

            base.Start(typeContext, context, value);

            SetAutotestInformation();

            RegisterHelpInterface();

            //delete old informations
            pictureBox1.Image = null;
            // Items and thumbnails are cleared together so that item image indexes stay aligned
            // with the image list.
            listView1.Items.Clear();
            if (listView1.LargeImageList != null)
            {
                listView1.LargeImageList.Images.Clear();
            }
            actImg = null;

            if (ImageManager != null)
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                listView1.BeginUpdate();
                try
                {
                    // Running image index handed to each new item, matching the order in which
                    // thumbnails are appended below.
                    int imageClass = 0;
                    // Handle currently stored on the target object, used to preselect the matching
                    // item.
                    HmiObjectHandle imageHandle = GetValueFromItem();
                    // Enumerate every object of the image manager, ordered by Name ascending.
                    HmiObjectQueryEnumerator queryEnum = new HmiObjectQueryEnumerator(ImageManager, Selector.Create(null, "Name ASC"));
                    while (queryEnum.MoveNext())
                    {
                        IHmiImage image = queryEnum.Current as IHmiImage;
                        if (image != null)
                        {
                            // With supportGif false every image passes; with it true only images
                            // that ImageAnimator.CanAnimate accepts are listed.
                            if (!supportGif || System.Drawing.ImageAnimator.CanAnimate(image.Image))
                            {
                                ListViewItem item = new ListViewItem(image.Name, imageClass++);
                                item.Tag = image;

                                listView1.Items.Add(item);

                                // Thumbnails are built here only when the list already shows large
                                // icons; in tile view they are built later by the thumbnail
                                // button.
                                if (listView1.LargeImageList != null && listView1.View == View.LargeIcon)
                                {
                                    // The scaled image is centred horizontally and bottom-aligned
                                    // in a 32x32 cell, e.g. a 32x16 thumbnail is drawn at x = 16 -
                                    // 16 = 0, y = 32 - 16 = 16.
                                    Bitmap thumbnailBitmap = new Bitmap(32, 32);
                                    Image bitmap = GetScaledImage(image.Image, 32, 32);
                                    using (Graphics grp = Graphics.FromImage(thumbnailBitmap))
                                    {
                                        grp.DrawImage(bitmap, 16 - bitmap.Width / 2, 32 - bitmap.Height, bitmap.Width, bitmap.Height);
                                    }
                                    bitmap.Dispose();
                                    listView1.LargeImageList.Images.Add(thumbnailBitmap);
                                    thumbnailBitmap.Dispose();
                                }

                                // The item whose handle equals the stored one becomes selected and
                                // the current choice.
                                if (image.Handle == imageHandle)
                                {
                                    //init selected image
                                    item.Selected = true;
                                    actImg = image;

                                    IWorkbenchFrame framework = this.context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                                    if (framework != null && framework.MainFrame != null)
                                    {
                                        // Scroll to the preselected item later through the main
                                        // frame's message queue, once the list update has ended.
                                        framework.MainFrame.BeginInvoke(new TemporizeEnsureVisibleDelegate(TemporizeEnsureVisible), new object[] { item });
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // End the update batch and restore the cursor even when the enumeration
                    // throws.
                    listView1.EndUpdate();
                    Cursor.Current = oldCursor;
                }
            }

            // Baseline for the change check in SetValueToItem.
            oldValue = value;
        }

        /// <summary>
        /// Runs from the queued BeginInvoke; a null item is ignored.
        /// </summary>
        private void TemporizeEnsureVisible(ListViewItem selectedListViewItem)
        {
            if (selectedListViewItem != null)
            {
                selectedListViewItem.EnsureVisible();
            }
        }

        /// <summary>
        /// Prefers the application's SnapinContext and falls back to Context. It registers this
        /// control plus one tooltip text per button with the help service, once per instance
        /// because initHelp is checked.
        /// </summary>
        private void RegisterHelpInterface()
        {
            IContext utahContext = UtahApplication.SnapinContext;
            if (utahContext == null)
            {
                utahContext = Context;
            }

            if (utahContext != null)
            {
                IHmiHelp help = utahContext.GetService(typeof(IHmiHelp)) as IHmiHelp;
                if ((help != null) && (initHelp == false))
                {
                    help.RegisterHelpInterface(this);

                    // Tooltip resources are looked up as "<control name>.ToolTipText" on this
                    // type, the same key pattern that GetHelpString builds.
                    MultiLanguageString strNewImageFromFileButton = new MultiLanguageString("NewImageFromFileButton.ToolTipText", this.GetType());
                    help.RegisterHelp(NewImageFromFileButton, null, strNewImageFromFileButton);

                    MultiLanguageString strDeleteImageButton = new MultiLanguageString("DeleteImageButton.ToolTipText", this.GetType());
                    help.RegisterHelp(DeleteImageButton, null, strDeleteImageButton);

                    MultiLanguageString strThumbnailViewButton = new MultiLanguageString("ThumbnailViewButton.ToolTipText", this.GetType());
                    help.RegisterHelp(ThumbnailViewButton, null, strThumbnailViewButton);

                    MultiLanguageString strListViewButton = new MultiLanguageString("ListViewButton.ToolTipText", this.GetType());
                    help.RegisterHelp(ListViewButton, null, strListViewButton);

                    MultiLanguageString strSetButton = new MultiLanguageString("SetButton.ToolTipText", this.GetType());
                    help.RegisterHelp(SetButton, null, strSetButton);

                    MultiLanguageString strClearButton = new MultiLanguageString("ClearButton.ToolTipText", this.GetType());
                    help.RegisterHelp(ClearButton, null, strClearButton);



                    initHelp = true;
                }
            }
        }

        /// <summary>
        /// Writes actImg's handle, or null when nothing is chosen, into the property table of the
        /// object behind the component's site, under the edited property's name; a component
        /// without such a site or table is left unchanged.
        /// </summary>
        private void SetObjectHandle(IComponent comp)
        {
            IUtahSite site = comp?.Site as IUtahSite;
            if (site != null)
            {
                IPropertyTable table = site.HmiObject as IPropertyTable;
                if (table != null)
                {
                    if (actImg != null)
                    {
                        table[typeContext.PropertyDescriptor.Name] = actImg.Handle;
                    }
                    else
                    {
                        table[typeContext.PropertyDescriptor.Name] = null; // eg, DefaultInternalImage is null
                    }
                }
            }
        }

        /// <summary>
        /// Central write path. It pushes actImg into Value and into the target object or objects,
        /// then raises the value-changed event when Value changed. Most callers wrap it in an undo
        /// transaction.
        /// </summary>
        private void SetValueToItem()
        {
            // Reload the context captured in Start before writing.
            typeContext = globalTypeContext;
            if (typeContext != null)
            {
                UITypeAdapter.UITypeAdapter typeAdapter = typeContext as UITypeAdapter.UITypeAdapter;
                // More than one object selected: Value receives the image and every selected
                // component gets the handle written into its own property table.
                if (typeAdapter != null && typeAdapter.SelectedObjects?.Length > 1)
                {
                    // multiselection case
                    Value = actImg?.Image;
                    foreach (IComponent comp in typeAdapter.SelectedObjects)
                    {
                        SetObjectHandle(comp);
                    }
                }  
                else
                {
                    // Single object case
                    object objInstance = typeContext.Instance;
                    // A single component gets the Image as Value and the handle in its site's
                    // property table.
                    IComponent comp = objInstance as IComponent;
                    if (comp != null)
                    {
                        Value = actImg?.Image;

                        SetObjectHandle(comp);
                    }
                    else
                    {
                        // A non-component target that exposes IPropertyAccess gets the handle
                        // itself as Value (Empty when cleared) and has the handle or null written
                        // straight into the property.
                        IPropertyAccess propAccess = objInstance as IPropertyAccess;
                        if (propAccess != null)
                        {
                            Value = actImg?.Handle ?? HmiObjectHandle.Empty;

                            if (actImg != null)
                            {
                                propAccess[typeContext.PropertyDescriptor.Name] = actImg.Handle;
                            }
                            else
                            {
                                propAccess[typeContext.PropertyDescriptor.Name] = null; // eg, DefaultInternalImage is null
                            }
                        }
                    }
                }
            }

            // Object comparison by reference; only a difference raises the event and moves the
            // baseline.
            if (oldValue != Value)
            {
                RaiseValueChangedEvent(this, new EventArgs());
                oldValue = Value;
            }
        }

        /// <summary>
        /// Reads the stored handle from the edited object through the same two routes
        /// SetValueToItem writes to: a component's site property table, or IPropertyAccess.
        /// Anything that is not an HmiObjectHandle, including null, yields Empty.
        /// </summary>
        private HmiObjectHandle GetValueFromItem()
        {
            HmiObjectHandle imageHandle = HmiObjectHandle.Empty;

            if (typeContext != null)
            {
                object objInstance = typeContext.Instance;
                if (objInstance is IComponent)
                {
                    IComponent comp = objInstance as IComponent;
                    if (comp != null)
                    {
                        IUtahSite site = comp.Site as IUtahSite;
                        if (site != null)
                        {
                            IPropertyTable table = site.HmiObject as IPropertyTable;
                            if (table != null)
                            {
                                object handle = table[typeContext.PropertyDescriptor.Name];
                                if (handle is HmiObjectHandle)
                                {
                                    imageHandle = (HmiObjectHandle)handle;
                                }
                            }
                        }
                    }
                }
                else if (objInstance is IPropertyAccess)
                {
                    IPropertyAccess propAccess = objInstance as IPropertyAccess;
                    if (propAccess != null && typeContext.PropertyDescriptor != null)
                    {
                        object handle = propAccess[typeContext.PropertyDescriptor.Name];
                        if (handle is HmiObjectHandle)
                        {
                            imageHandle = (HmiObjectHandle)handle;
                        }
                    }
                }
            }
            return imageHandle;
        }


        /// <summary>
        /// Clears the choice and the preview, writes the empty value in an undoable transaction,
        /// and closes the host form when it is a drop-down.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            // actImg must be null before SetValueToItem runs so that a null or Empty value is
            // written.
            actImg = null;
            pictureBox1.Image = null;
            // Undo Transaction
            using (UtahTransaction trans = UtahTransaction.CreateTransaction(new MultiLanguageString("UndoClearImage", this.GetType()), Context, true))
            {
                SetValueToItem();
                UtahTransaction.FinishUtahTransaction(trans, true);
            }
            // if class is used within a DropDownHolder, close on div
            if (ParentForm != null && ParentForm is DropDownHolder)
            {
                ParentForm.Close();
            }

        }

        private void SetButton_Click(object sender, EventArgs e)
        {
            SetImage();
        }

        /// <summary>
        /// Enter commits the current choice exactly like the Set button and is consumed; other keys
        /// go to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                SetImage();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void NewImageFromFileButton_Click(object sender, EventArgs e)
        {
            NewImage();
        }

        private void DeleteImageButton_Click(object sender, EventArgs e)
        {
            DeleteSelectedNode();
        }

        /// <summary>
        /// On the first switch to icon view (image list still empty) a thumbnail is built for each
        /// item in item order, then the view changes. An item whose Tag is not an IHmiImage gets a
        /// blank 32x32 bitmap so that the later indexes stay aligned.
        /// </summary>
        private void ThumbnailViewButton_Click(object sender, EventArgs e)
        {
            if (listView1.LargeImageList != null && listView1.LargeImageList.Images.Count == 0)
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                listView1.BeginUpdate();
                try
                {
                    int imageClass = 0;
                    foreach (ListViewItem item in listView1.Items)
                    {
                        Bitmap thumbnailBitmap = new Bitmap(32, 32);
                        IHmiImage image = item.Tag as IHmiImage;
                        if (image != null)
                        {
                            Image bitmap = GetScaledImage(image.Image, 32, 32);
                            using (Graphics grp = Graphics.FromImage(thumbnailBitmap))
                            {
                                grp.DrawImage(bitmap, 16 - bitmap.Width / 2, 32 - bitmap.Height, bitmap.Width, bitmap.Height);
                            }
                            bitmap.Dispose();
                        }
                        listView1.LargeImageList.Images.Add(thumbnailBitmap);
                        thumbnailBitmap.Dispose();
                        // Because the image list was empty before the loop, each item's index
                        // equals its position.
                        item.ImageIndex = imageClass++;
                    }
                }
                finally
                {
                    listView1.EndUpdate();
                    Cursor.Current = oldCursor;
                }
            }
            listView1.View = View.LargeIcon;
        }

        private void ListViewButton_Click(object sender, EventArgs e)
        {
            // Switches back to tile view; the thumbnails already built are kept for the next
            // switch to icons.
            listView1.View = View.Tile;
        }

        /// <summary>
        /// Tracks the selection: the selected item's image becomes actImg and its preview is shown;
        /// no selection or a non-image tag clears both. Selecting alone writes nothing to the
        /// target; Set, Enter or an edit does.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            IHmiImage image = null;
            if (listView1 != null && listView1.SelectedIndices != null && listView1.SelectedIndices.Count > 0 && listView1.SelectedIndices[0] >= 0 && listView1.SelectedItems != null && listView1.SelectedItems[0] != null)
            {
                image = listView1.SelectedItems[0].Tag as IHmiImage;
            }

            if (image != null)
            {
                actImg = image;
                // GetScaledImage returns a new image, so the preview remains usable after the
                // using block disposes the source.
                using (Image origImage = image.Image)
                {
                    pictureBox1.Image = GetScaledImage(origImage, pictureBox1.Width, pictureBox1.Height);
                }
            }
            else
            {
                pictureBox1.Image = null;
                actImg = null;
            }
        }

        /// <summary>
        /// Opens the selected image for editing, then reruns the selection handler so the preview
        /// and actImg reflect the possibly changed image.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            EditImage();
            listView1_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Draws a one-pixel dark blue frame; the -1 keeps the right and bottom edges inside the
        /// client area, e.g. a width of 200 draws the last column at x = 199.
        /// </summary>
        private void ImageBrowserControl_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(System.Drawing.Pens.DarkBlue, 0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
        }

        /// <summary>
        /// Renames the object behind the edited item inside an undoable rename transaction; a
        /// cancelled edit (null label) or empty text changes nothing.
        /// </summary>
        private void listView1_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (e != null && e.Label != null && e.Label.Length > 0)
            {
                using (UtahTransaction trans = UtahTransaction.CreateTransaction(CommonTransactionNames.RenameObject, context, true))
                {
                    IHmiObject obj = listView1.Items[e.Item].Tag as IHmiObject;
                    obj.Name = e.Label;

                    UtahTransaction.FinishUtahTransaction(trans, true);
                }
            }
        }

        /// <summary>
        /// F2 without modifiers starts renaming and Delete without modifiers removes the selected
        /// image; combinations with Alt, Shift or Control are ignored.
        /// </summary>
        private void listView1_KeyUp(object sender, KeyEventArgs e)
        {
            if (!e.Alt && !e.Shift && !e.Control)
            {
                if (e.KeyCode == Keys.F2)
                {
                    RenameSelectedNode();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    DeleteSelectedNode();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Double-clicking the preview edits the selected image, as a double-click on the list
        /// does.
        /// </summary>
        private void OnPictureBoxDoubleClick(object sender, EventArgs e)
        {
            EditImage();
        }

        /// <summary>
        /// Gives the preview, the headline, the list and most buttons fixed autotest ids, skipping
        /// any control that is null.
        /// </summary>
        protected void SetAutotestInformation()
        {
            if (pictureBox1 != null)
            {
                pictureBox1.SetAutotestId("395ccf79-ea3f-4fba-bca0-d3b536670108");
            }
            if (headLineBar2 != null)
            {
                headLineBar2.SetAutotestId("937d5fd0-7ab7-4bdf-b5fe-f318a08db284");
            }
            if (SetButton != null)
            {
                SetButton.SetAutotestId("ac9398a0-3c27-401c-983b-22f99d1f3153");
            }
            if (ClearButton != null)
            {
                ClearButton.SetAutotestId("79e67d73-7295-4ae6-b771-0dd989b5395b");
            }
            if (NewImageFromFileButton != null)
            {
                NewImageFromFileButton.SetAutotestId("fd0e8283-f332-4746-abb9-99a0b5865628");
            }
            if (ThumbnailViewButton != null)
            {
                ThumbnailViewButton.SetAutotestId("af4fecc1-eede-4dda-94a3-cf65cee6d19a");
            }
            if (ListViewButton != null)
            {
                ListViewButton.SetAutotestId("23bf04fd-2f3a-422f-8ea9-29218e66e8e1");
            }
            if (listView1 != null)
            {
                listView1.SetAutotestId("fa807401-21a8-4d79-822a-ec35ac67683c");
            }
        }

        #region Helper Functions

        /// <summary>
        /// Commits actImg to the target in an undoable transaction, then closes the parent form
        /// when it is a DropDownHolder so the drop-down shuts after a choice.
        /// </summary>
        private void SetImage()
        {
            // Undo Transaction
            using (UtahTransaction trans = UtahTransaction.CreateTransaction(new MultiLanguageString("UndoSetImage", this.GetType()), Context, true))
            {
                SetValueToItem();
                UtahTransaction.FinishUtahTransaction(trans, true);
            }
            // if class is used within a DropDownHolder, close on div
            if (ParentForm != null && ParentForm is DropDownHolder)
            {
                ParentForm.Close();
            }

        }

        /// <summary>
        /// returns a thumbnail of an Image
        /// </summary>
        /// <param name="srcImg"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        /// <returns></returns>
        private Image GetScaledImage(Image srcImg, int maxWidth, int maxHeight)
        {
            Image bitmap = null;
            if (srcImg != null)
            {
                //calculate the new size
                Size thumbSize = Siemens.Welrator.Hmi.Utah.Text.Utils.GetThumbnailSize(srcImg.Size, new Size(maxWidth, maxHeight));

                try
                {
                    bitmap = srcImg.GetThumbnailImage(thumbSize.Width, thumbSize.Height, null, IntPtr.Zero);
                }
                catch
                {
                    // If thumbnail creation throws, resize through the Bitmap constructor instead.
                    bitmap = new Bitmap(srcImg, new Size(thumbSize.Width, thumbSize.Height));
                }
            }
            else
            {
                if (maxWidth < 6)
                {
                    maxWidth = 6;
                }
                if (maxHeight < 6)
                {
                    maxHeight = 6;
                }
                bitmap = new Bitmap(maxWidth - 2, maxHeight - 2);
            }

            return bitmap;
        }

        /// <summary>
        /// Creates an image object in the manager's system folder and lets the edit service fill it
        /// from a file. On success it previews the image, makes it the choice and writes it to the
        /// target; on failure it deletes the new object. Everything runs in one undoable
        /// transaction.
        /// </summary>
        private void NewImage()
        {
            if (ImageManager != null)
            {
                using (UtahTransaction trans = UtahTransaction.CreateTransaction(new MultiLanguageString("UndoNewImage", GetType()), Context, true))
                {
                    IHmiImage image = ImageManager.CreateHmiObject(((IImageManager)ImageManager).SystemFolder.Handle) as IHmiImage;
                    if (image != null)
                    {
                        // Passes the key "DefaultInternalImage" and the GIF flag to the service; a
                        // false result leads to the new object being deleted.
                        if (OleEditService.NewHmiImageFromFile(image, "DefaultInternalImage", supportGif))
                        {
                            pictureBox1.Image = GetScaledImage(image.Image, pictureBox1.Width, pictureBox1.Height);

                            actImg = image;
                            SetValueToItem();
                        }
                        else
                        {
                            image.Delete();
                        }
                        UtahTransaction.FinishUtahTransaction(trans, true);
                    }
                }
            }
        }

        /// <summary>
        /// Starts in-place label editing on the single selected item; listView1_AfterLabelEdit
        /// applies the new name.
        /// </summary>
        private void RenameSelectedNode()
        {
            if (listView1 != null && listView1.SelectedItems != null && listView1.SelectedItems.Count == 1 && listView1.SelectedItems[0] != null)
            {
                listView1.SelectedItems[0].BeginEdit();
            }
        }

        /// <summary>
        /// Deletes the single selected image object and its list item in one undoable transaction.
        /// If the target currently stores that image's handle, the choice is cleared and an empty
        /// value written first, so the target does not keep the deleted handle.
        /// </summary>
        private void DeleteSelectedNode()
        {
            if (listView1 != null && listView1.SelectedItems != null && listView1.SelectedItems.Count == 1 && listView1.SelectedItems[0] != null)
            {
                using (UtahTransaction trans = UtahTransaction.CreateTransaction(new MultiLanguageString("UndoDeleteImage", GetType()), Context, true))
                {
                    IHmiObject obj = listView1.SelectedItems[0].Tag as IHmiObject;
                    if (obj != null)
                    {
                        // The object is deleted only when its parent's HmiType differs from
                        // TextImage; otherwise the transaction is just finished.
                        if (TypeResolver.TextImage != obj.Parent.HmiType)
                        {
                            //reset an image object if it is deleted.
                            typeContext = globalTypeContext;
                            if (typeContext != null)
                            {
                                object objInstance = typeContext.Instance;
                                if (objInstance is IComponent)
                                {
                                    IComponent comp = objInstance as IComponent;
                                    if (comp != null)
                                    {
                                        IUtahSite site = comp.Site as IUtahSite;
                                        if (site != null)
                                        {
                                            if (site.HmiObject is IPropertyTable)
                                            {
                                                IPropertyTable table = site.HmiObject as IPropertyTable;
                                                object handle = table[typeContext.PropertyDescriptor.Name];
                                                if (handle != null)
                                                {
                                                    // Reset the target only when the stored handle is
                                                    // the one being deleted.
                                                    if ((HmiObjectHandle)handle == obj.Handle)
                                                    {
                                                        actImg = null;
                                                        pictureBox1.Image = null;

                                                        SetValueToItem();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (objInstance is IPropertyAccess)
                                {
                                    IPropertyAccess propAccess = objInstance as IPropertyAccess;
                                    if (propAccess != null && propAccess[typeContext.PropertyDescriptor.Name] is HmiObjectHandle && (HmiObjectHandle)propAccess[typeContext.PropertyDescriptor.Name] == obj.Handle)
                                    {
                                        actImg = null;
                                        pictureBox1.Image = null;

                                        SetValueToItem();
                                    }
                                }
                            }
                            // Delete the object after the target was reset, then drop its list
                            // item.
                            obj.Delete();
                            listView1.SelectedItems[0].Remove();
                        }
                    }

                    UtahTransaction.FinishUtahTransaction(trans, true);
                }
            }
        }

        /// <summary>
        /// Maps a screen point, as the help queries pass it, to the button under it, checking four
        /// buttons in order; the Set and Clear buttons and every other area give null.
        /// </summary>
        private Control HitTest(Point point)
        {
            Point pt = PointToClient(point);

            Control foundCtrl = null;

            if (NewImageFromFileButton.Bounds.Contains(pt))
            {
                foundCtrl = NewImageFromFileButton;
            }
            else if (ListViewButton.Bounds.Contains(pt))
            {
                foundCtrl = ListViewButton;
            }
            else if (ThumbnailViewButton.Bounds.Contains(pt))
            {
                foundCtrl = ThumbnailViewButton;
            }
            else if (DeleteImageButton.Bounds.Contains(pt))
            {
                foundCtrl = DeleteImageButton;
            }

            return foundCtrl;
        }

        /// <summary>
        /// Opens the selected image in the edit service for the current editing language and needs
        /// the service and the language settings to be present. When the image for that language
        /// equals DefaultInternalImage, the "DefaultInternalImage" key is edited instead. On
        /// success it refreshes the preview and writes the image to the target, outside any
        /// transaction here.
        /// </summary>
        private void EditImage()
        {
            if (OleEditService != null && listView1 != null && listView1.SelectedIndices != null && listView1.SelectedIndices.Count > 0 && listView1.SelectedIndices[0] >= 0 && LanguageSettingsManager != null && LanguageSettingsManager.LanguageSettings != null && LanguageSettingsManager.LanguageSettings.EditingLanguageName != null)
            {
                string editLanguage = LanguageSettingsManager.LanguageSettings.EditingLanguageName;

                IHmiObject obj = listView1.Items[listView1.SelectedIndices[0]].Tag as IHmiObject;
                if (obj != null)
                {
                    if (obj is IHmiImage)
                    {
                        if (((IHmiImage)obj).DefaultInternalImage == ((IHmiImage)obj)[editLanguage])
                        {
                            editLanguage = "DefaultInternalImage";
                        }
                        if (OleEditService.EditHmiImage(obj, editLanguage))
                        {
                            pictureBox1.Image = GetScaledImage(((IHmiImage)obj).Image, pictureBox1.Width, pictureBox1.Height);
                            actImg = obj as IHmiImage;
                            SetValueToItem();
                        }
                    }

                }
            }
        }
        #endregion

        #region IHmiHelpObjectSupport implementation

        string IHmiHelpObjectSupport.GetActualValue(object sender, string key)
        {
            return null;
        }

        /// <summary>
        /// The key is "TEXT_HMIIMAGE_" plus the button's Name, e.g. "TEXT_HMIIMAGE_ListViewButton";
        /// it is empty when none of the checked buttons is under the mouse.
        /// </summary>
        string IHmiHelpObjectSupport.GetHelpKey(object sender, Point ptMouse)
        {
            Control item = HitTest(ptMouse);
            string key = "";
            if (item != null)
            {
                key = "TEXT_HMIIMAGE_" + item.Name;
            }

            return key;
        }

        /// <summary>
        /// Returns the tooltip text of the button under the mouse, using the same resource key as
        /// RegisterHelpInterface, or an empty string otherwise.
        /// </summary>
        string IHmiHelpObjectSupport.GetHelpString(object sender, Point ptMouse)
        {
            Control item = HitTest(ptMouse);
            string help = "";
            if (item != null)
            {
                string strID = item.Name + ".ToolTipText";
                MultiLanguageString mls = new MultiLanguageString(strID, this.GetType());
                if (mls != null)
                {
                    help = mls.ToString();
                }
            }
            return help;
        }

        Rectangle IHmiHelpObjectSupport.GetHelpObjectRectangle(object sender)
        {
            // The whole client area counts as the help object.
            return ClientRectangle;
        }

        HelpSupportType IHmiHelpObjectSupport.GetSupportType()
        {
            return HelpSupportType.AbsoluteHelp;
        }

        string IHmiHelpObjectSupport.HelpFile(object sender)
        {
            return (null);
        }

        #endregion

        /// <summary>
        /// Returns true only when the data carries a file-drop list and every file's lower-cased
        /// extension is in the list; it stops at the first mismatch. For example {"a.PNG", "b.txt"}
        /// passes the first file and fails the second, so the result is false; an empty list also
        /// gives false.
        /// </summary>
        private bool DroppableLink(System.Windows.Forms.IDataObject dataObject)
        {
            bool canDraw = false;
            bool res = false;

            Array a = dataObject.GetData(DataFormats.FileDrop) as Array;
            if (a != null)
            {
                string fileName = string.Empty;
                string[] validExtensions = { ".bmp", ".jpg", ".gif", ".png", ".tif", ".wmf", ".emf" };
                for (int i = 0; i < a.Length; i++)
                {
                    canDraw = false;
                    string extension = System.IO.Path.GetExtension(a.GetValue(i).ToString()).ToLower();
                    for (int j = 0; j < validExtensions.Length; j++)
                    {
                        if (validExtensions[j] == extension)
                        {
                            canDraw = true;
                            break;
                        }
                    }

                    if (!canDraw)
                    {
                        break;
                    }
                }

                res = canDraw;

            }
            return res;
        }

        /// <summary>
        /// Empty override: the base mouse-move handling is not called.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Each drag starts as not accepted; OnDragOver decides the effect while the pointer moves.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Accepts the drag as Copy when the data holds an Image, or when any dropped file exists
        /// and ImageLoader can load it; otherwise the effect is None. Each candidate file is fully
        /// loaded on every drag-over and then disposed.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            if (e != null)
            {
                bool canManageIt = false;
                if (e.Data != null)
                {
                    object imgData = e.Data.GetData(typeof(Image));
                    if (imgData is Image)
                    {
                        canManageIt = true;
                    }
                    else
                    {
                        Array a = e.Data.GetData(DataFormats.FileDrop) as Array;
                        if (a != null)
                        {
                            for (int i = 0; i < a.Length; i++)
                            {
                                if (a.GetValue(i) != null)
                                {
                                    string fileName = a.GetValue(i).ToString();
                                    // Any other load failure is swallowed and the file simply
                                    // counts as not loadable; the two exception types caught first
                                    // are rethrown.
                                    try
                                    {
                                        if (System.IO.File.Exists(fileName))
                                        {
                                            Image img = ImageLoader.GetImageFromFile(fileName);

                                            if (img != null)
                                            {
                                                img.Dispose();
                                                canManageIt = true;
                                                break;
                                            }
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
                        }
                    }
                }

                if (canManageIt)
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }


        /// <summary>
        /// Empty override: the base drag-leave handling is not called.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
        }

        /// <summary>
        /// An Image in the data becomes one new image object; otherwise each distinct existing file
        /// becomes a new object named after its file name without extension. Each successful import
        /// calls SetValueToItem, so with several files the last one that loads ends up as the
        /// value. All imports share one undo transaction, and the cursor is restored in finally.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            System.Windows.Forms.IDataObject dataObject = e.Data;
            if (dataObject != null && ImageManager != null)
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    using (UtahTransaction trans = UtahTransaction.CreateTransaction(new MultiLanguageString("UndoNewImage", GetType()), Context, true))
                    {
                        Image lImg = dataObject.GetData(typeof(Image)) as Image;
                        if (lImg != null)
                        {
                            IHmiImage image = ImageManager.CreateHmiObject(((IImageManager)ImageManager).SystemFolder.Handle) as IHmiImage;
                            if (image != null)
                            {
                                if (image.LoadImageFromImage(lImg))
                                {
                                    actImg = image;

                                    SetValueToItem();
                                }
                                else
                                {
                                    image.Delete();
                                }
                            }
                        }
                        else
                        {
                            Array dataArray = e.Data.GetData(DataFormats.FileDrop) as Array;
                            if (dataArray != null)
                            {
                                // Exact path strings are de-duplicated, e.g. the same path dropped
                                // twice is imported once; missing files are skipped.
                                List<string> files = new List<string>();
                                for (int i = 0; i < dataArray.Length; i++)
                                {
                                    //no duplicates
                                    if (dataArray.GetValue(i) != null)
                                    {
                                        string fileName = dataArray.GetValue(i).ToString();
                                        if (fileName != null && fileName != string.Empty)
                                        {
                                            if (System.IO.File.Exists(fileName) && !files.Contains(fileName))
                                            {
                                                files.Add(fileName);
                                            }
                                        }
                                    }
                                }


                                foreach (string newFileName in files)
                                {
                                    try
                                    {
                                        // Probe-load the file to check that it is readable before
                                        // an object is created; the probe image is disposed right
                                        // away.
                                        Image loadedImage = ImageLoader.GetImageFromFile(newFileName);
                                        if (loadedImage != null)
                                        {
                                            loadedImage.Dispose();
                                            string sNewImageName = System.IO.Path.GetFileNameWithoutExtension(newFileName);
                                            IHmiImage image = ImageManager.CreateHmiObject(((IImageManager)ImageManager).SystemFolder.Handle, sNewImageName) as IHmiImage;

                                            if (image != null)
                                            {
                                                if (image.LoadImageFromFile(newFileName))
                                                {
                                                    actImg = image;
                                                    SetValueToItem();
                                                }
                                                else
                                                {
                                                    // Remove the object again when the file could not be
                                                    // loaded into it.
                                                    image.Delete();
                                                }
                                            }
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
                        }

                        // Finish the transaction after all the drops have been processed.
                        UtahTransaction.FinishUtahTransaction(trans, true);
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
        }
    }
}
