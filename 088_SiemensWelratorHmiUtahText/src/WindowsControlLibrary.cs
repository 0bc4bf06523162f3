/*
 * Provides helpers for a grid that edits language and font settings. ControlWithButtons is a
 * narrow control with two stacked up/down image buttons. DeviceFontSettingRowComparer sorts rows
 * by online language state, and GridColumn pairs a column identifier with a member name. The three
 * cell description types recompute their cell restrictions from the referring object's
 * IPropertyAccess (and IHmiObjectState) each time CellRestriction is read;
 * FontSettingCellDescription also listens for object changes so it can raise
 * CellDescriptionChanged. OnlineLanguageInfo keeps an online language count for a folder, read at
 * construction and refreshed on device type changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Text;
using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common;
using System.Collections;
using UserControl = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl;

//<summary>
//Helper functions for Language and FontSnapIn
//</summary>
namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region Classes
    // <summary>
    // Simple custom control with buttons to move up an down
    // </summary>
    internal class ControlWithButtons : UserControl
    {
        internal Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnMoveUp;
        internal Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button btnMoveDown;

        /// <summary>
        /// Both buttons start disabled, and their images come from the resource keys "MoveUpImage"
        /// and "MoveDownImage". The "as Image" cast leaves an image null if the resource is missing
        /// or not an Image. Layout: with Top at 0, the up button spans 0–32 and the down button
        /// starts at 32 + 5 = 37, both at Left 10.
        /// </summary>
        public ControlWithButtons(System.Resources.ResourceManager resourceManager)
        {
            SuspendLayout();
            btnMoveUp = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            btnMoveUp.Text = String.Empty;
            btnMoveDown = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
            btnMoveDown.Text = String.Empty;
            btnMoveDown.FlatStyle = btnMoveUp.FlatStyle = FlatStyle.Flat;
            btnMoveDown.Image = resourceManager.GetObject("MoveDownImage") as Image;
            btnMoveUp.Image = resourceManager.GetObject("MoveUpImage") as Image;
            btnMoveDown.ImageAlign = btnMoveUp.ImageAlign = ContentAlignment.MiddleCenter;
            Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button lvBtnMoveDown = btnMoveDown;
            Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button lvBtnMoveUp = btnMoveUp;              
            lvBtnMoveUp.Size = lvBtnMoveDown.Size = new Size(32, 32);
            btnMoveDown.Left = 10;				
            // The up button's top is taken from this control's own Top value, so a non-zero Top
            // shifts both buttons down by that amount.
            btnMoveUp.Top = this.Top;
            btnMoveUp.Left = btnMoveDown.Left;
            btnMoveDown.Top = btnMoveUp.Bottom + 5;
            this.Controls.Add(btnMoveDown);
            this.Controls.Add(btnMoveUp);
            // The width is 10 + 32 = 42, which ends exactly at the buttons' right edge with no
            // right margin.
            this.Width = btnMoveDown.Left + btnMoveDown.Width;
            // The fields are internal so the owning code can enable the buttons and attach click
            // handlers once a selection allows moving.
            btnMoveDown.Enabled = btnMoveUp.Enabled = false;
            
            #region Event Handler
            // Hover and leave on either button are forwarded so that handlers on the whole control
            // also fire while the pointer is over a button.
            btnMoveUp.MouseHover += new EventHandler(OnMouseHover);
            btnMoveUp.MouseLeave += new EventHandler(OnMouseLeave);
            btnMoveDown.MouseHover += new EventHandler(OnMouseHover);
            btnMoveDown.MouseLeave += new EventHandler(OnMouseLeave);
            #endregion

            ResumeLayout(false);
        }

        /// <summary>
        /// Ignores the sender and calls the base UserControl's OnMouseLeave with the button's event
        /// args, which raises this control's own MouseLeave event.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            base.OnMouseLeave(e);
        }

        private void OnMouseHover(object sender, EventArgs e)
        {
            base.OnMouseHover(e);
        }
    }
    #endregion

    #region Comparer
    /// <summary>
    /// Holds public mutable fields, so values set through the constructor can be changed later.
    /// </summary>
    internal class GridColumn
    {
        public string columnIdent;
        public string memberName;
        public GridColumn(string columnIdent, string memberName)
        {
            this.columnIdent = columnIdent;
            this.memberName = memberName;
        }
    }

    /// <summary>
    /// Sorts rows that have an online language first, ordered by DownloadOrder, and rows without
    /// one after them, ordered by CreateTime.
    /// </summary>
    internal class DeviceFontSettingRowComparer : System.Collections.IComparer
    {
        DeviceLanguageFontSettingViewData viewData;
        public DeviceFontSettingRowComparer(DeviceLanguageFontSettingViewData viewData)
        {
            this.viewData = viewData;
        }

        /// <summary>
        /// Example: if x has an online language and y does not, the result is -1, so x sorts first.
        /// If both have one with DownloadOrder 2 and 5, the result is negative. Arguments that are
        /// not IHmiObject, or handles whose BaseHmiObject is not an IHmiOnlineLanguage, compare as
        /// equal (0).
        /// </summary>
        public int Compare(object x, object y)
        {
            try
            {
                IHmiObject objectX = x as IHmiObject;
                IHmiObject objectY = y as IHmiObject;
                if (objectX != null && objectY != null)
                {
                    // The online language is looked up by object name through the view data,
                    // passing true for the extra flag.
                    IHmiObject handleX = viewData.GetOnlineLangauge(objectX.Name, true);
                    IHmiObject handleY = viewData.GetOnlineLangauge(objectY.Name, true);
                    if (handleX == null && handleY == null)
                    {
                        return objectX.CreateTime.CompareTo(objectY.CreateTime);
                    }
                    else if (handleX != null && handleY == null)
                    {
                        return -1;
                    }
                    else if (handleX == null && handleY != null)
                    {
                        return 1;
                    }
                    else if (handleX != null && handleY != null)
                    {
                        IHmiOnlineLanguage onlineLanguageX = handleX.BaseHmiObject as IHmiOnlineLanguage;
                        IHmiOnlineLanguage onlineLanguageY = handleY.BaseHmiObject as IHmiOnlineLanguage;
                        if (onlineLanguageX != null && onlineLanguageY != null)
                        {
                            return onlineLanguageX.DownloadOrder.CompareTo(onlineLanguageY.DownloadOrder);
                        }
                    }
                }
            }
            catch (System.SystemException e)
            {
				// A SystemException thrown inside the comparison is logged and the pair is treated
				// as equal, so sorting continues instead of failing.
				LanguageSnapinDebug.LogException(this, e);
            }
            return 0;
        }
    }
    #endregion

    #region online settings classes

    /// <summary>
    /// The cell is always read-only; for non-prototype objects whose member fails IsValid, the
    /// Invalid flag is added as well.
    /// </summary>
    internal class OnlineLanguageOrderCellDescription : CellDescription
    {
        public OnlineLanguageOrderCellDescription(ObjectAttribute content)
            : base(content)
        {
            SetCellRestrictions();
        }
        #region overrides
        /// <summary>
        /// The getter recomputes the restrictions on every read, so they follow the object's
        /// current state. The setter discards assigned values.
        /// </summary>
        public override CellRestrictions CellRestriction
        {
            get
            {
                SetCellRestrictions();
                return base.cellRestriction;
            }
            set
            {
                // empty set. 
            }
        }

        private void SetCellRestrictions()
        {
            // The restriction starts as ReadOnly and Invalid is OR-ed in, so both flags can be set
            // together.
            base.cellRestriction = CellDescription.CellRestrictions.ReadOnly;
            if (base.Content != null)
            {
                IHmiObjectState state = base.Content.ReferringObject as IHmiObjectState;
                // Prototype objects skip the validity check and keep plain ReadOnly.
                if (!state.Prototype)
                {
                    IPropertyAccess access = base.Content.ReferringObject as IPropertyAccess;
                    if (access != null)
                    {
                        if (!access.IsValid(base.Content.MemberName))
                        {
                            base.cellRestriction |= CellDescription.CellRestrictions.Invalid;
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Restrictions come from the member's read-only and validity state. The cell subscribes to the
    /// object's change events so the grid can be told when they shift.
    /// </summary>
    internal class FontSettingCellDescription : Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.CellDescription
    {
        public FontSettingCellDescription(ObjectAttribute content, ItemHashtable itemHash)
            : base(content, itemHash)
        {
            // The initial value is cached so HandleObjectChanged can detect a later difference.
            this.cellRestriction = GetCellRestrictions();
        }

        protected override void AttachEvent()
        {
            // The eventAttached guard prevents a double subscription. eventsExists records whether
            // the referring object supports change events at all.
            if (!eventAttached)
            {
                IHmiObjectEvents events = Content.ReferringObject as IHmiObjectEvents;
                eventsExists = (events != null);
                if (events != null)
                {
                    events.ObjectChangedEvent += new ObjectChangedEventHandler(HandleObjectChanged);
                    eventAttached = true;
                }
            }
        }

        protected override void DetachEvent()
        {
            if (eventAttached)
            {
                IHmiObjectEvents events = Content.ReferringObject as IHmiObjectEvents;
                if (events != null)
                {
                    // Removal with a new delegate works because delegates with the same target and
                    // method compare equal.
                    events.ObjectChangedEvent -= new ObjectChangedEventHandler(HandleObjectChanged);
                    eventAttached = false;
                }
            }
        }

        #region overrides
        public override CellRestrictions CellRestriction
        {
            get
            {
                // The recomputed value is also written back into the cache that
                // HandleObjectChanged compares against.
                this.cellRestriction = this.GetCellRestrictions();
                return cellRestriction;
            }
            set
            {
                // Do nothing...
            }
        }

        private void HandleObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // <summary>
            //	Raise the Event CellDescriptionChanged if the <paramref name="args"/>
            //	are true OR the changed cell restrictions are different 
            //	to the current cell restrictions.
            // </summary>
            bool lvRaiseEvent = false;
            // Changes to this cell's own member, or to "Constant" or "ReadOnly", always trigger a
            // refresh, even when the computed restriction stays the same.
            if (args != null && args.PropertyName != null)
            {
                if (args.PropertyName == this.Content.MemberName ||
                    // <summary> If "Constant" or "ReadOnly" has changed, the color is
                    //	changed too, because
                    //	the caller (DataGrid) does not support an interface to
                    //	indicate this, this is made here...
                    // </summary>
                    "Constant" == args.PropertyName || "ReadOnly" == args.PropertyName)
                {
                    lvRaiseEvent = true;
                }
            }
            CellRestrictions lvCellRestriction = this.GetCellRestrictions();
            // A change in restriction alone also triggers the event, and the cache is updated
            // first so one event reports one transition.
            if (lvCellRestriction != this.cellRestriction)
            {
                this.cellRestriction = lvCellRestriction;
                lvRaiseEvent = true;
            }

            if (lvRaiseEvent)
            {
                this.OnCellDescriptionChanged(new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.AttributeChangeEventArgs());
            }
        }

        /// <summary>
        /// The values are assigned, not combined, so Invalid replaces ReadOnly. A read-only,
        /// invalid member yields Invalid only. With no content or no IPropertyAccess, the result is
        /// None.
        /// </summary>
        private CellRestrictions GetCellRestrictions()
        {
            CellRestrictions lvCellRestriction = CellRestrictions.None;
            if (this.Content != null)
            {
                IPropertyAccess lvAccess = this.Content.ReferringObject as IPropertyAccess;
                if (lvAccess != null)
                {
                    if (lvAccess.IsReadonly(this.Content.MemberName))
                    {
                        lvCellRestriction = CellRestrictions.ReadOnly;
                    }
                    if (!lvAccess.IsValid(this.Content.MemberName))
                    {
                        lvCellRestriction = CellRestrictions.Invalid;
                    }
                }
            }
            return lvCellRestriction;
        }
        #endregion
    }

    /// <summary>
    /// Editable by default; the cell becomes ReadOnly only for a non-prototype object whose member
    /// reports IsReadonly. A missing IHmiObjectState leaves it at None.
    /// </summary>
    internal class OnlineLanguageCellDescription : CellDescription
    {
        public OnlineLanguageCellDescription(ObjectAttribute content)
            : base(content)
        {
            SetCellRestrictions();
        }
        #region overrides
        public override CellRestrictions CellRestriction
        {
            get
            {
                SetCellRestrictions();
                return base.cellRestriction;
            }
            set
            {
                // empty set. 
            }
        }

        private void SetCellRestrictions()
        {
            base.cellRestriction = CellDescription.CellRestrictions.None;
            if (base.Content != null)
            {
                IHmiObjectState state = base.Content.ReferringObject as IHmiObjectState;
                if (state != null && !state.Prototype)
                {
                    IPropertyAccess access = base.Content.ReferringObject as IPropertyAccess;
                    if (access != null && access.IsReadonly(base.Content.MemberName))
                    {
                        base.cellRestriction = CellDescription.CellRestrictions.ReadOnly;
                    }
                }
            }
        }
        #endregion
    }

    public class OnlineLanguageInfo
    {
        #region Constructor
        /// <summary>
        /// The online language count is read from the manager once here, for the given folder
        /// handle.
        /// </summary>
        internal OnlineLanguageInfo(IHmiObjectCollection collection, IOnlineLanguageManager manager, HmiObjectHandle folderHandle)
        {
            this.collection = collection;
            this.manager = manager;
            this.folderHandle = folderHandle;
            numOfOnlienLanguages = manager.GetNumberOfOnlineLanguages(folderHandle);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the collection and manager but keeps folderHandle and the cached count.
        /// HandleDeviceTypeChange uses the manager, so it must run before Dispose.
        /// </summary>
        internal void Dispose()
        {
            collection = null;
            manager = null;
        }

        internal void HandleDeviceTypeChange(Device.DeviceTypeChangeEventArgs args)
        {
            // The count is refreshed only when the event carries an IHmiDevice; any other object
            // leaves the cached value unchanged.
            Device.IHmiDevice device = args.DeviceHmiObject as Device.IHmiDevice;
            if (device != null)
            {
                numOfOnlienLanguages = manager.GetNumberOfOnlineLanguages(folderHandle);
            }
        }
        #endregion

        #region Fields
        internal IHmiObjectCollection collection;
        internal IOnlineLanguageManager manager;
        internal HmiObjectHandle folderHandle;
        internal int numOfOnlienLanguages;
        #endregion
    }
    #endregion
}
