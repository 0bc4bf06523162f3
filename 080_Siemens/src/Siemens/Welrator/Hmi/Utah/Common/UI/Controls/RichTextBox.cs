/*
 * Extends the Windows Forms rich text box: reads of Text, TextLength and SelectionLength go
 * through User32 helpers, while writes go to the base control. Every key is first offered to
 * AutoCompletionKeyAction subscribers from both ProcessDialogKey and OnKeyDown, and only keys they
 * leave unhandled reach base processing. Setting SolutionProvider adds this control to, or removes
 * it from, the shared AutoCompletion list. WndProc turns pastes into plain Unicode text when
 * AllowRtf is false and swallows the native context menu message once contextMenuX exists, and
 * Dispose tears that resource-built menu down again.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using ResourceManager = System.Resources.ResourceManager;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;

	using DevExpress.XtraBars;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
	using Siemens.Welrator.Hmi.Utah.Framework;
	using Siemens.Welrator.Hmi.Utah.Framework.Resources;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

	/// <summary>
	/// Inherited from RichTextBox. Serves as a wrapper for it in order to simplify
	/// some commands.
	/// </summary>
	public class RichTextBox : System.Windows.Forms.RichTextBox, IAutoCompletionSupport, Decorator.IDecorator, IAutotestSupport
	{
		/// <summary>
		/// Receives the autotest text, the id and the window handle; the handle is set when the
		/// handle is created and reset to IntPtr.Zero when it is destroyed.
		/// </summary>
		private TestInfoHolder testInfoHolder = new TestInfoHolder();

		/// <summary>
		/// Raised from OnTextChanged only when Modified is true and nothing is selected, so it is
		/// not a plain alias of TextChanged.
		/// </summary>
		public event System.EventHandler PlainTextChanged;

		/// <summary>
		/// Backing field of SolutionProvider; whether it is null decides whether this control is in
		/// the AutoCompletion list.
		/// </summary>
		private IAutoCompletionSolutionProvider ifAutoCompletionProvider;

        /// <summary>
        /// determines whether rtf data may be pasted to this control
        /// </summary>
        protected bool allowRtf = true;

		/// <summary>
		/// Holds the decorator type (media area)
		/// </summary>
		protected DecoratorType decoratorType;
		/// <summary>
		/// Holds the decorator style
		/// </summary>
		protected DecoratorStyle decoratorStyle;
		/// <summary>
		/// Holds the width of the interior spacing
		/// </summary>
		protected int decoratorSpacing;
		/// <summary>
		/// Menu built by CreateContextMenu; while it is non-null WndProc swallows WM_CONTEXTMENU,
		/// and DestroyContextMenu releases it and sets it back to null.
		/// </summary>
		protected IContextMenuResource contextMenuX = null;
		/// <summary>
		/// Select All item made by CreateDefaultContextMenu, kept so DestroyContextMenu can unhook
		/// its Click handler and release it.
		/// </summary>
		private IMenuItemResource menuItemSelectAll = null;

		public RichTextBox()
			: base()
		{
			decoratorType = DecoratorType.None;
			decoratorStyle = DecoratorStyle.Auto;
			decoratorSpacing = 0;
            
            //no context menu by default
            this.ContextMenuStrip = null;
			// With DetectUrls off, URL-like text is not turned into links by the control.
			this.DetectUrls = false;
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // On disposing, the font is cleared and the context menu is detached and released
                // before base.Dispose runs.
                this.Font = null;
				DestroyContextMenu();
			}

			base.Dispose(disposing);
        }

		/// <summary>
		/// [public] Property AllowRtf:
		/// Serves as an option to allow/prohibit rtf-Text pasting
		/// </summary>
		/// <value>defaultvalue is true</value>
		public bool AllowRtf
		{
			get { return this.allowRtf; }
			set { this.allowRtf = value; }
		}

		public void SetAutotestInfo(string info)
		{
			if (null != testInfoHolder)
			{
				testInfoHolder.TestInfoText = info;
			}
		}

		public void SetAutotestId(string id)
		{
			if (null != testInfoHolder)
			{
				testInfoHolder.AutotestId = id;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			this.Text = this.Text;
			base.OnHandleCreated(e);
			if (null != testInfoHolder)
			{
				testInfoHolder.Handle = Handle;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			// The event fires only when SelectionLength, read through the native helper, is 0,
			// Modified is true and there is at least one subscriber; a change that leaves text
			// selected or happens while Modified is false raises only TextChanged.
			if ((this.SelectionLength < 1) && (this.Modified) && (null != this.PlainTextChanged))
			{
				this.PlainTextChanged(this, e);
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			testInfoHolder.Handle = IntPtr.Zero;
			base.OnHandleDestroyed(e);
		}

		#region *** Methods and Properties ********************************* Decorator

		[Category("Decorator")]
		[Description("Specify the type of the decoration to be used. The decoration type specifies mainly the location of the decoration (inside/outside).")]
		[DefaultValue (DecoratorType.None)]
		public DecoratorType DecorationType
		{
			set
			{
				this.decoratorType = this.SetDecorationType(value);
			}
			get
			{
				return this.decoratorType;
			}
		}

		[Category("Decorator")]
		[Description("Specify the decoration style to be used for this control.")]
		[DefaultValue (DecoratorStyle.Auto)]
		public DecoratorStyle DecorationStyle
		{
			set
			{
				this.decoratorStyle = this.SetDecorationStyle(value);
			}
			get
			{
				return this.decoratorStyle;
			}
		}

		[Category("Decorator")]
		[Description("Specify the width of an additional border in the background color" +
			" of the control in between the control and the decorator.")]
		[DefaultValue (0)]
		public int DecorationSpacing
		{
			set
			{
				this.decoratorSpacing = value;
			}
			get
			{
				return this.decoratorSpacing;
			}
		}

		/// <summary>
		/// Hook for derived classes: the returned value, not the argument, is stored in
		/// decoratorType, so an override can adjust or reject a requested type.
		/// </summary>
		protected virtual DecoratorType SetDecorationType(DecoratorType newValue)
		{
			return newValue;
		}

		/// <summary>
		/// Same hook for the style; the base returns the request unchanged.
		/// </summary>
		protected virtual DecoratorStyle SetDecorationStyle(DecoratorStyle newValue)
		{
			return newValue;
		}

        public event KeyEventHandler AutoCompletionKeyAction;
        public event KeyEventHandler AutoCompletionKeyQuery;

		/// <summary>
		/// Dialog keys such as Tab or Enter are offered to auto-completion first; base dialog
		/// handling runs only when no subscriber set Handled.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			var bHandled = this.OnAutoCompletionKey(keyData);
			if (!bHandled)
			{
				bHandled = base.ProcessDialogKey(keyData);
			}
			return bHandled;
		}

		/// <summary>
		/// Ordinary key presses take the same route; the subscriber's result is OR-ed into
		/// e.Handled, so a key already marked handled stays handled, and base.OnKeyDown with its
		/// KeyDown event is skipped when auto-completion took the key.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			var bHandled = this.OnAutoCompletionKey(e.KeyData);
			e.Handled |= bHandled;
            if (!bHandled)
            {
                base.OnKeyDown(e);
            }          
		}

		/// <summary>
		/// Builds a fresh KeyEventArgs for the key, raises AutoCompletionKeyAction and returns the
		/// Handled flag a subscriber set; with no subscribers it returns false, so the key falls
		/// through to base handling.
		/// </summary>
		protected virtual bool OnAutoCompletionKey(Keys keyData)
		{
			var bHandled = false;
            if (null != this.AutoCompletionKeyAction)
			{
				var e = new KeyEventArgs(keyData);
				this.AutoCompletionKeyAction(this, e);
                bHandled = e.Handled;
				e = null;
			}
			return bHandled;
		}

        public IAutoCompletionSolutionProvider SolutionProvider
		{
			get
			{
				return this.ifAutoCompletionProvider;
			}
			set
			{
				// The shared auto-completion list may be null, in which case the conditional calls
				// do nothing and only the field changes.
				var autolist = AutoCompletion.AutoCompletionObject;

				// Removal happens only when a provider that was set is cleared; an exception from
				// the list is logged and the new value is still stored.
				if ((null == value) && (null != this.ifAutoCompletionProvider))
				{
				    try
				    {
                        autolist?.Remove(this);
                    }
				    catch (Exception ex)
				    {
					    ErrorService.AddMessageToLogFile(this, ex);
				    }
				}
				this.ifAutoCompletionProvider = value;
				// Every non-null assignment calls Add, including replacing one provider with
				// another, so Add runs once per such assignment.
				if (null != this.ifAutoCompletionProvider)
				{
				    try
				    {
                        autolist?.Add(this);
                    }
				    catch (Exception ex)
				    {
					    ErrorService.AddMessageToLogFile(this, ex);
				    }
			    }
			}
		}

        public IAutoCompletionSelectedSolution FinishProvider { get; set; }

        bool IDecorator.Visible
        {
            get { return Visible; }
        }

        /// <summary>
        /// Auto-completion reads the text through the overridden Text getter, that is through the
        /// User32 helper.
        /// </summary>
        string IAutoCompletionSupport.CurrentText
        {
            get { return Text; }
        }

        /// <summary>
        /// The interface focus events are forwarded to the base GotFocus and LostFocus events, so
        /// subscribing through the interface is the same as subscribing to the control.
        /// </summary>
        event EventHandler IAutoCompletionSupport.GotFocus
        {
            add { base.GotFocus += value; }
            remove { base.GotFocus -= value; }
        }

        event EventHandler IAutoCompletionSupport.LostFocus
        {
            add { base.LostFocus += value; }
            remove { base.LostFocus -= value; }
        }

        /// <summary>
        /// The getters of SelectionLength, TextLength and Text call User32 helpers with this
        /// control, while the setters keep the base behaviour; OnTextChanged and CurrentText rely
        /// on these getters.
        /// </summary>
        public override int SelectionLength
        {
            get
            {
                return User32.RichTextBoxSelectionLengthNative(this);
            }

            set
            {
                base.SelectionLength = value;
            }
        }

        /// <summary>
        /// Gets the length of the text.
        /// </summary>
        /// <value>The length of the text.</value>
        public override int TextLength
        {
            get
            {
                return User32.RichTextBoxTextLengthNative(this);
            }
        }

        /// <summary>
        /// Gets or sets the current text in the TextBox.
        /// </summary>
        /// <returns>The text displayed in the control. </returns>
        public override string Text
        {
            get
            {
                return User32.RichTextBoxTextNative(this);
            }

            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// EnabledChanged is raised only when the control becomes enabled; on disabling, base
        /// handling and the event are skipped.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (this.Enabled)
            {
                base.OnEnabledChanged(e);
            }
        }

        /// <summary>
        /// Intercepts only paste and context-menu messages; every other message goes straight to
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 770: //WM_PASTE
                        // With AllowRtf true the default paste runs and may insert rich text;
                        // otherwise the paste is rebuilt as plain text and the original message is
                        // never passed on.
                        if (allowRtf)
                        {
                            base.WndProc(ref m);
                        }
                        else
                        {
                            IDataObject dataFromClipboard;
                            // A single-line box takes the clipboard's Unicode text, turns line
                            // breaks into spaces via FormattedTextUtils and replaces the selection
                            // with it; if the helper returns null, an empty string is inserted.
                            if (!Multiline)
                            {
                                //in this case perform a controlled paste of plain text
                                dataFromClipboard = Clipboard.GetDataObject();
                                //Convert any newlines into space 
                                SelectedText = FormattedTextUtils.ReplaceNewlineBySpace(dataFromClipboard.GetData(DataFormats.UnicodeText) as string) ?? string.Empty;
                            }
                            else
                            {
                                // A multiline box keeps line breaks but pastes only the Unicode
                                // text format, so rich formatting on the clipboard is dropped.
                                DataFormats.Format charFormatsUnicode = DataFormats.GetFormat(DataFormats.UnicodeText);
                                Paste(charFormatsUnicode);
                            }
                        }
                        return;
                case 123: //WM_CONTEXTMENU
					// Once a custom menu exists the message is swallowed so the native menu does
					// not appear; without one, base handling runs.
					if (contextMenuX != null)
					{
						return;
					}
					else
					{
						base.WndProc (ref m);
					}
					return;
            }
            base.WndProc(ref m);
        }
        #region *** Methods and Properties ********************************* context menu
        /// <summary>
        /// Creates the default context menu and registers it.
        /// This may result in a context menu that does not suit all possible use cases.
        /// For instance you may not want to provide a paste when the TextBox is read only.
        /// In that case you may want to override this method to check IsReadOnly property
        /// and provide a different context menu resource instead.
        /// </summary>
        protected virtual void CreateContextMenu()
        {
            // The menu is stored before registration, so WndProc and DestroyContextMenu see it
            // even if registration attaches nothing.
            contextMenuX = this.CreateDefaultContextMenu();
			RegisterContextMenu(contextMenuX);
        }

        /// <summary>
        /// Builds a menu from the IResourceManager service: the shared Undo, Cut, Copy, Paste and
        /// Delete items are added in that order whenever a lookup yields an IMenuItemResource, and
        /// a Select All item is created from this class's own resources. Any SystemException,
        /// including a NullReferenceException when the service is missing, is logged and null is
        /// returned.
        /// </summary>
        public IContextMenuResource CreateDefaultContextMenu()
        {
			IContextMenuResource menu = null;
            try
            {
                ResourceManager manager = new
                    ResourceManager(typeof(RichTextBox));
                IResourceManager retrieveManager = UtahApplication.ManagerContext.GetService(typeof(IResourceManager)) as IResourceManager;
                menu = retrieveManager.CreateEmptyContextMenu();

                IMenuItemResource menuItemRestore = retrieveManager.GetResource("Undo", null) as IMenuItemResource;
                if (menuItemRestore != null)
                {
                    menu.AddItem(menuItemRestore);
                }
                menuItemRestore = retrieveManager.GetResource("Cut", null) as IMenuItemResource;
                if (menuItemRestore != null)
                {
                    menu.AddItem(menuItemRestore);
                }
                menuItemRestore = retrieveManager.GetResource("Copy", null) as IMenuItemResource;
                if (menuItemRestore != null)
                {
                    menu.AddItem(menuItemRestore);
                }
                menuItemRestore = retrieveManager.GetResource("Paste", null) as IMenuItemResource;
                if (menuItemRestore != null)
                {
                    menu.AddItem(menuItemRestore);
                }
                menuItemRestore = retrieveManager.GetResource("Delete", null) as IMenuItemResource;
                if (menuItemRestore != null)
                {
                    menu.AddItem(menuItemRestore);
                }

                //Now a menu item for SelectAll
                String menuItemText = manager.GetString("SelectAll.Text");
                // Without the SelectAll.Text resource the menu simply has no Select All entry.
                if (menuItemText != null)
                {
                    menuItemSelectAll = retrieveManager.CreateResource(menuItemText,
						"SelectAllItem",
						string.Empty,
						string.Empty,
						null,
						ResourceType.MenuItem,
						null, false, false, null) as IMenuItemResource;
                    if (menuItemSelectAll != null)
                    {
                        // Unlike the shared items, Select All is handled locally by
                        // ContextMenu_SelectAll; the item is also kept in menuItemSelectAll for
                        // later teardown.
                        menuItemSelectAll.Click += new EventHandler(ContextMenu_SelectAll);
                        menu.AddItem(menuItemSelectAll);
                    }
                }
            }
            catch (SystemException ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
                menu = null;
            }
			return menu;
        }

        /// <summary>
        /// hooks context menu up to all controls which use this barmanager
        /// </summary>
        protected void RegisterContextMenu(IContextMenuResource menu)
        {
            // Only menus that are PopupMenu instances are attached; any other resource is left
            // unregistered without notice.
            PopupMenu popupMenu = menu as PopupMenu;
            if (popupMenu != null)
            {
                // The bar manager comes from the snap-in context, and SetPopupContextMenu binds
                // the popup to this control.
                BarManager barmanager = (UtahApplication.SnapinContext.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator).Manager;
                if (barmanager != null)
                {
                    barmanager.SetPopupContextMenu(this, popupMenu);
                }
            }
        }

        /// <summary>
        /// Reverses CreateContextMenu and does nothing when no menu exists: the popup is first
        /// detached from the bar manager, then the Select All handler is unhooked and the item
        /// removed and released, and finally the remaining items are removed and the menu released.
        /// </summary>
        protected virtual void DestroyContextMenu()
        {
            if (contextMenuX != null)
            {
                BarManager barmanager = (UtahApplication.SnapinContext.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator).Manager;
                if (barmanager != null)
                {
                    barmanager.SetPopupContextMenu(this, null);
                }

                //Now the menu item for SelectAll
                if (menuItemSelectAll != null)
                {
                    menuItemSelectAll.Click -= new EventHandler(ContextMenu_SelectAll);
                    contextMenuX.RemoveItem(menuItemSelectAll);
                    menuItemSelectAll.Release();
                    menuItemSelectAll = null;
                }
                contextMenuX.RemoveAll();
                //we eliminate our own reference, not the other references.
                contextMenuX.ReleaseForced();
                contextMenuX = null;
            }
        }

        /// <summary>
        /// Selects the whole text through the base implementation.
        /// </summary>
        private void ContextMenu_SelectAll(object sender, EventArgs e)
        {
            base.SelectAll();
        }
        #endregion
    }
        #endregion
}
