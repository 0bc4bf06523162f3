using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
    /// <summary>
    /// Represents a ComboBox-control that activates a Windows AutoComplete-Feature
    /// </summary>
    public class FileAutoCompleteCombobox : ComboBox
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileAutoCompleteCombobox"/> class. 
        /// </summary>
        public FileAutoCompleteCombobox()
        {
            // Autocomplete is attached to the native edit window, so it can only be switched on
            // once a handle exists. A recreated handle raises this event again.
            this.HandleCreated += this.OnHandleCreatedEventHandler;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Saves the <see cref="AutoCompleteFlags"/> that were used last for mem. efficiency
        /// </summary>
        private AutoCompleteFlags lastUsedFlags;

        /// <summary>
        /// Saves the last ComboBoxes Handle for mem. efficiency
        /// </summary>
        private IntPtr lastUsedHandle;

        /// <summary>
        /// Saves the currently used flag for this control
        /// </summary>
        private AutoCompleteFlags autoCompleteFlag = AutoCompleteFlags.SHACF_FILESYSTEM;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="AutoCompleteFlags"/> for this control
        /// </summary>
        public AutoCompleteFlags AutoCompleteFlag
        {
            get
            {
                return this.autoCompleteFlag;
            }

            set
            {
                // Store the flag first, because SetAutoComplete reads the field and does nothing
                // until a handle exists.
                this.autoCompleteFlag = value;
                this.SetAutoComplete();
            }
        }

        #endregion

        /// <summary>
        /// Overrides the OnValidated-Method of the base-class
        /// </summary>
        /// <param name="e">The event data</param>
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);

            if (this.DesignMode)
            {
                return;
            }

            // Empty text is never added to the list.
            if (this.Text.Length != 0)
            {
                // add the Control.Text to the ItemsCollection if the Items do not contain the value
                if (this.Items.IndexOf(this.Text) == -1)
                {
                    // Each distinct value is added only once, and new values go at the end of the
                    // list.
                    this.Items.Add(this.Text);
                }
            }
        }

        /// <summary>
        /// Overrides the base-classes Dispose-Method
        /// </summary>
        /// <param name="disposing">true to release managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Detach before base.Dispose so that no late handle creation runs SetAutoComplete
            // during teardown.
            this.HandleCreated -= this.OnHandleCreatedEventHandler;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the Windows AutoComplete-Shell Extension
        /// </summary>
        private void SetAutoComplete()
        {
            // Without a handle there is no edit child yet. OnHandleCreated repeats this call
            // later, so a flag set before the control is shown still takes effect.
            if (this.IsHandleCreated && !this.DesignMode)
            {
                // the child-window handle
                IntPtr child = AutoComplete.FindWindowEx(this.Handle, IntPtr.Zero, "EDIT", IntPtr.Zero);

                // assure validity
                if (child != IntPtr.Zero)
                {
                    // Call SHAutoComplete again only when the edit child differs from the last one
                    // set up or the flags have changed. A recreated handle gives a new edit child,
                    // which has to be set up again.
                    if (child != this.lastUsedHandle || this.lastUsedFlags != this.autoCompleteFlag)
                    {
                        AutoComplete.SHAutoComplete(child, this.autoCompleteFlag);
                        this.lastUsedHandle = child;
                        this.lastUsedFlags = this.autoCompleteFlag;
                    }
                }
            }
        }

        /// <summary>
        /// The Handle-Created-EventHandler which occurs when the control is initialized
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        private void OnHandleCreatedEventHandler(object sender, EventArgs e)
        {
            this.SetAutoComplete();
        }
    }
}
