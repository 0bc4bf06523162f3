/*
 * Extends a DevExpress combo box with autotest identification and an optional bar-hosted editor
 * resource. The autotest info and id go into a TestInfoHolder, which also tracks the window handle
 * from creation to destruction. When an editor resource is assigned, the old one is disposed and
 * the control subscribes to the new one's SelectedItemChanged, raising it again as
 * EditorSelectedItemChanged. Disposing the control unhooks and disposes the current resource.
 * Items and AutoComplete pass straight through to Properties.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Windows.Forms;
using ComboBox = DevExpress.XtraEditors.ComboBox;
using BarEditItem = DevExpress.XtraBars.BarEditItem;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public class ComboBoxX : DevExpress.XtraEditors.ComboBox, IAutotestSupport
    {
        public event EventHandler EditorSelectedItemChanged;
        private TestInfoHolder testInfoHolder = new TestInfoHolder();
        /// <summary>
        /// Must be a BarEditItem whose Edit is a RepositoryItemComboBox, or the casts in hooking
        /// and disposal throw. The control owns this resource and disposes it when it is replaced
        /// or when the control is disposed.
        /// </summary>
        private IButtonEditorResource editorResource;
        private BarEditItem barComboBoxEditItem;

        #region init / dispose
        public ComboBoxX()
        {
            // Auto-complete starts off. Callers can turn it on through SetAutoComplete(true).
            SetAutoComplete(false);            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeEditorResource();
            }
            base.Dispose(disposing);
        }

        private void DisposeEditorResource()
        {
            // Unhooks before disposing, so the disposed item keeps no reference to this control
            // through the handler.
            UnHookFromSelectedItemChanged();
            if (editorResource != null)
            {
                ((BarItem)this.editorResource).Dispose();
            }
        }
        #endregion


        public void SetAutotestInfo(string info)
        {
            this.testInfoHolder.TestInfoText = info;
        }

        public void SetAutotestId(string id)
        {
            this.testInfoHolder.AutotestId = id;
        }

        /// <summary>
        /// Passes the sender through unchanged, so subscribers see the event's source rather than
        /// this control.
        /// </summary>
        private void OnEditorSelectedItemChanged(Object o, EventArgs args)
        {
            if (EditorSelectedItemChanged != null)
            {
                EditorSelectedItemChanged(o, args);
            }
        }

        #region implementation

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            // Set after the base call, so Handle refers to the newly created window.
            testInfoHolder.Handle = Handle;
        }

        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            // Cleared before the base call, so the holder never keeps the handle of a destroyed
            // window.
            testInfoHolder.Handle = IntPtr.Zero;
            base.OnHandleDestroyed(e);
        }

        #endregion

        #region Editor Handling
        public IButtonEditorResource EditorResource
        {
            get
            {
                return editorResource;
            }
            set
            {
                // Assigning the same instance does nothing. Otherwise the old resource is unhooked
                // and disposed before the new one is hooked, and assigning null only releases the
                // old one.
                if (value != this.editorResource)
                {
                    DisposeEditorResource();
                    this.editorResource = value;
                    HookToSelectedItemChanged();
                }
            }
        }

        private void HookToSelectedItemChanged()
        {
            if (editorResource != null)
            {
                ((RepositoryItemComboBox)((BarEditItem)this.editorResource).Edit).SelectedItemChanged += OnEditorSelectedItemChanged;
            }
        }

        private void UnHookFromSelectedItemChanged()
        {
            if (editorResource != null)
            {
                ((RepositoryItemComboBox)((BarEditItem)this.editorResource).Edit).SelectedItemChanged -= OnEditorSelectedItemChanged;
            }
        }
        #endregion

        #region public members

        public void SetAutoComplete(bool shouldUseAutoComplete )
        {
            this.Properties.AutoComplete = shouldUseAutoComplete;
        }

        public ComboBoxItems Items
        {
            get
            {
                return this.Properties.Items;
            }
            set
            {
                this.Properties.Items = value;
            }
        }

        public BorderStyle BorderStyle
        {
            get
            {
                return BorderStyle.FixedSingle;
            }
            set
            {
                // not implemented but cause application crash when this attribute is set as fixed3d in designer
            }
        }

        public BarEditItem EditItem
        {
            get 
            { 
                return barComboBoxEditItem; 
            }
            set 
            { 
                this.barComboBoxEditItem = value; 
            }
        }

        #endregion


        #region Overridden methods

        public override void Refresh()
        {
            // Syncs the edit value to the view info before the base refresh repaints.
            SyncEditValueToViewInfo();
            base.Refresh();
        }

        #endregion Overridden methods
    }
}
