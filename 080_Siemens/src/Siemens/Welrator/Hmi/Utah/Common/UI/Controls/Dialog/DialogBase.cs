/*
 * A themed form that hosts one content control (dlgControl) above a row of standard buttons chosen
 * by a DialogButtons flag set. Assigning DialogButtons creates or disposes the Button objects held
 * in buttonList. DialogShow then lays the form out by sizing the buttons, computing the client
 * size, placing the buttons right to left and setting AcceptButton and CancelButton. It shows the
 * form modally with an owner window, or modelessly, and returns DialogResult. Button clicks, real
 * or simulated, go to OnDialogButtonClicked, which forwards them to the content control when it
 * implements IDialogActionNotification. The explicitly implemented IDialogBase members map onto
 * these protected members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.ThemeInterfaces;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog
{
    // Dialog button indices and styles are used for internal purposes only
    public class DialogBase : UTAHForm, IDialogBase
    {
        /// <summary>
        /// Values for OK through Cancel equal the positions of those entries in buttonList.
        /// LayoutDialog casts DialogButtonIndex.Cancel to index the array directly, so the enum and
        /// the array order must stay aligned.
        /// </summary>
        public enum DialogButtonIndex
        {
            OK = 0,
            Abort = 1,
            Retry = 2,
            Previous = 3,
            Next = 4,
            Finish = 5,
            Close = 6,
            Cancel = 7,
            Help = 8,

            Last = Help
        }

        /// <summary>
        /// Content control placed at the top-left DockPadding corner. LayoutDialog sizes and
        /// positions it, and it is notified of button clicks and wizard activation when it
        /// implements the matching interfaces.
        /// </summary>
        protected Control dlgControl = null;

        /// <summary>
        /// Meaning by value: 10000 in either dimension means no custom size, so
        /// CalculateButtonSizes leaves the buttons as they are. Size.Empty means the buttons are
        /// sized from their measured texts. Any other value is applied to every button.
        /// </summary>
        protected System.Drawing.Size customButtonSize = new System.Drawing.Size(10000, 10000);
        /// <summary>
        /// Array order decides the layout. LayoutDialog walks it from the end, so Cancel ends up
        /// rightmost and OK leftmost, and tab order follows the array order. Each btnControl stays
        /// null until its flag is included in DialogButtons. Previous and Next carry
        /// DialogResult.None, so clicking them does not close a modal dialog, while Finish and
        /// Close end it with OK.
        /// </summary>
        protected DialogButtonMember[] buttonList = new DialogButtonMember[]
        {
            new DialogButtonMember(null, "btnOK", DialogButtons.OK, DialogResult.OK, "29196366-C736-4F43-8AA3-8299453D6D56"),
            new DialogButtonMember(null, "btnAbort", DialogButtons.Abort, DialogResult.Abort, "46C460B1-6DB0-4922-AAC3-54CFE49E2516"),
            new DialogButtonMember(null, "btnRetry", DialogButtons.Retry, DialogResult.Retry, "96E18987-D547-45BA-8873-42946A739F22"),
            new DialogButtonMember(null, "btnPrevious", DialogButtons.Previous, "24223F7F-38E7-4168-9A08-70E1F59F75B6"),
            new DialogButtonMember(null, "btnNext", DialogButtons.Next, "62821C22-0C18-459D-B15D-957300F3313B"),
            new DialogButtonMember(null, "btnFinish", DialogButtons.Finish, DialogResult.OK, "1E1DBC4F-3ED5-49DE-935A-0413D07ABF22"),
            new DialogButtonMember(null, "btnClose", DialogButtons.Close, DialogResult.OK, "F1C682DC-4A12-4550-AD48-7A03F5A94A92"),
            new DialogButtonMember(null, "btnCancel", DialogButtons.Cancel, DialogResult.Cancel, "02A7B337-4E14-44C5-BBD7-3DEFACE45754")
        };
        /// <summary>
        /// Margin between the button block and the right border. It is also added twice to each
        /// dimension of the minimum size.
        /// </summary>
        private const int ButtonOffsetHorizontal = 10;
        private DialogStyle dlgStyle;
        private DialogButtons dlgButtons;
        private NativeWindow dialogParent;
        /// <summary>
        /// Owner used for modal display. It is set by the NativeWindow constructor or by
        /// DialogShow(parent), and when it is null DialogParentWindow falls back to the workbench
        /// main window.
        /// </summary>
        private IWin32Window win32Parent;
        /// <summary>
        /// Kept so that buttons created later by UpdateButton receive the same test info as the
        /// existing ones.
        /// </summary>
        private string autoTestInfo;

        //Fixed Min Size as after change in MinSize logic
        //Size field is not updating properly for the dialog created initially
        //1) as Whenever the MinimumSize Property is changed dialogbase is
        //   calculating the width and height again(This is by default in dotNet)
        //2) Dialogbase is using ClientSize to calculate the MinSize..after making the Border 
        //   Structure invisible the DockPadding logic is getting invalidated. This is causing the
        //   non-retrieval of the actual dialog size.
        //3) Forced Size is only set by the user and not by the dialogbase.
        //4) This field will manage the dialog size properly, which was invalidated because of the
        //   border structure.
        private Size forceMinSize;
        /// <summary>
        /// Set once ForceMinSize is assigned and never cleared here. While true, LayoutDialog bases
        /// MinimumSize on forceMinSize instead of on the computed client size.
        /// </summary>
        private bool forceMinSizeSet;

        /// <summary>
        /// Because this is a value type, code that changes btnControl indexes the array or passes
        /// the element by ref, as Dispose, LayoutDialog and UpdateButton do. The foreach loops
        /// elsewhere only read copies.
        /// </summary>
        protected struct DialogButtonMember
        {
            public DialogButtons btnID;
            public Button btnControl;
            public string resName;
            public DialogResult dlgResult;
            public string autoTestID;

            /// <summary>
            /// Entries built with this overload get DialogResult.None, so their buttons do not
            /// close the dialog by themselves.
            /// </summary>
            public DialogButtonMember(Button button, string resName, DialogButtons btnID, string autoTestID)
                : this(button, resName, btnID, DialogResult.None, autoTestID)
            {
            }

            public DialogButtonMember(Button button, string resName, DialogButtons btnID, DialogResult dlgResult, string autoTestID)
            {
                btnControl = button;
                this.btnID = btnID;
                this.resName = resName;
                this.dlgResult = dlgResult;
                this.autoTestID = autoTestID;
            }
        }

        //---------------------------------------------------------------------------

        public DialogBase()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Runs after the designer code so that the themed dialog border type set here is not
            // overwritten by it.
            PostInitializeComponent();
        }

        public DialogBase(NativeWindow wndParent)
            : this()
        {
            this.dialogParent = wndParent;
            // NativeWindow implements IWin32Window, so the same object also serves as the modal
            // owner.
            this.win32Parent = wndParent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing these first means the form no longer refers to the buttons disposed
                // below.
                this.CancelButton = null;
                this.AcceptButton = null;

                //Remove our dialog buttons added to the base class...
                Controls.Clear();

                // Each button is unhooked, disposed and nulled, so any later pass over buttonList
                // treats it as absent.
                for (int i = 0; i < buttonList.Length; i++)
                {
                    if (buttonList[i].btnControl != null)
                    {
                        buttonList[i].btnControl.Click -= new EventHandler(DialogButtons_Clicked);
                        buttonList[i].btnControl.Dispose();
                        buttonList[i].btnControl = null;
                    }
                }
                dlgControl = null;
            }

            base.Dispose(disposing);
        }

        //---------------------------------------------------------------------------
        #region IDialogBase Members
        string IDialogBase.Title
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        DialogStyle IDialogBase.Style
        {
            get { return DialogStyle; }
            set { DialogStyle = value; }
        }

        DialogButtons IDialogBase.Buttons
        {
            get { return DialogButtons; }
            set { DialogButtons = value; }
        }

        void IDialogBase.Enable(DialogButtons btnID)
        {
            EnableDisableButton(btnID, true);
        }

        void IDialogBase.Disable(DialogButtons btnID)
        {
            EnableDisableButton(btnID, false);
        }

        DialogResult IDialogBase.Show(IWin32Window parentForm)
        {
            return DialogShow(parentForm);
        }

        DialogResult IDialogBase.Show()
        {
            return DialogShow();
        }

        DialogResult IDialogBase.Hide()
        {
            // Only returns the current DialogResult; the form's visibility is not changed here.
            return DialogResult;
        }

        Size IDialogBase.ForceMinSize
        {
            set
            {
                forceMinSizeSet = true;
                forceMinSize = value;
            }

            get
            {
                // Returns an empty Size until a value has been assigned.
                return forceMinSize; ;
            }
        }

        /// <summary>
        /// Used to simulate i.e. process the event of the button that is clicked.
        /// This can be used for automated test cases to arrive at certain DialogResult 
        /// </summary>
        /// <param name="dlgButton">The button to simulate/select</param>
        void IDialogBase.SimulateDialogButtonActivity(DialogButtons dlgButton)
        {
            // Acts on the first entry with a matching id, and only when its button exists and is
            // enabled. Otherwise nothing happens. After notifying the content control, it sets
            // DialogResult, which closes a modal dialog for results such as OK or Cancel. For
            // Previous or Next the result is None and the dialog stays open.
            foreach (DialogButtonMember buttonof in buttonList)
            {
                if (dlgButton == buttonof.btnID)
                {
                    if (buttonof.btnControl != null && buttonof.btnControl.Enabled)
                    {
                        OnDialogButtonClicked(buttonof.btnID);

                        this.DialogResult = buttonof.dlgResult;
                    }
                    break;
                }
            }
        }

        string IDialogBase.AutoTestInfo
        {
            set
            {
                // The value is stored for buttons created later and pushed at once to every
                // existing button that supports the autotest interface.
                autoTestInfo = value;
                foreach (DialogButtonMember dbtn in buttonList)
                {
                    IAutotestSupport autoTestBtn = dbtn.btnControl as IAutotestSupport;
                    if (autoTestBtn != null)
                    {
                        autoTestBtn.SetAutotestInfo(autoTestInfo);
                    }
                }
            }
        }

        //---------------------------------------------------------------------------
        // Simple operations routing the calls to the appropriate Form members
        //

        void IDialogBase.ChangedButtonStyle(FlatStyle style)
        {
            // Affects only buttons that exist now; buttons created later get FlatStyle.Flat from
            // UpdateButton.
            for (int i = 0; i < buttonList.Length; i++)
            {
                if (buttonList[i].btnControl != null)
                    buttonList[i].btnControl.FlatStyle = style;
            }
        }

        void IDialogBase.ChangedDialogBorderStyle(FormBorderStyle style)
        {
            this.FormBorderStyle = style;
        }

        #endregion

        //---------------------------------------------------------------------------

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // Each time the form becomes visible, it is raised above its siblings and takes
                // the focus.
                this.BringToFront();
                this.Focus();
            }
        }

        /// <summary>
        /// The multi-line textBox does not support enter key triggering the OK Button.
        /// So individual parents contains that TextBox as one of the child control, must pass on
        /// that this textbox is supporting Enter key input.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter and Escape reach the base handling, which activates the accept or cancel
            // button, only when that button is enabled or when no such button is assigned. A
            // disabled button, or one that is not a ButtonBase, makes the key return false
            // unprocessed. All other keys go straight to the base.
            bool bret = false;
            ButtonBase acceptBtn = null;
            if (keyData == Keys.Enter)
            {
                if (this.AcceptButton != null)
                {
                    acceptBtn = this.AcceptButton as ButtonBase;
                    if (acceptBtn != null && acceptBtn.Enabled)
                        bret = base.ProcessDialogKey(keyData);
                }
                else
                    bret = base.ProcessDialogKey(keyData);
            }
            else if (keyData == Keys.Escape)
            {
                if (this.CancelButton != null)
                {
                    acceptBtn = this.CancelButton as ButtonBase;
                    if (acceptBtn != null && acceptBtn.Enabled)
                        bret = base.ProcessDialogKey(keyData);
                }
                else
                    bret = base.ProcessDialogKey(keyData);
            }
            else
            {
                bret = base.ProcessDialogKey(keyData);
            }
            return bret;
        }

        //---------------------------------------------------------------------------

        protected DialogStyle DialogStyle
        {
            get { return dlgStyle; }
            set { dlgStyle = value; }
        }

        protected Rectangle ParentRectangle()
        {
            // Returns the workbench main frame's client area in screen coordinates when that frame
            // exists and is visible. Otherwise it returns the primary screen's working area.
            if (UtahApplication.SnapinContext != null)
            {
                IWorkbenchFrame workBenchFrame = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                if (workBenchFrame != null && workBenchFrame.MainFrame != null && workBenchFrame.MainFrame.Visible == true)
                {
                    return workBenchFrame.MainFrame.RectangleToScreen(workBenchFrame.MainFrame.ClientRectangle);
                }
            }
            return System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
        }

        //---------------------------------------------------------------------------

        protected Size RequiredClientSize()
        {
            // The DockPadding.Right value also serves as the gap between adjacent buttons. Example
            // with all padding 8, content 300x100 and two 75x23 buttons: width 16+300=316 and
            // height 16+100=116. The buttons add 8+23 to the height, giving 147, and their row is
            // 75+8+75=158 wide, so the width is max(158+20, 316)=316.
            int horzOffset = DockPadding.Right;
            int width = DockPadding.Left + DockPadding.Right;
            int height = DockPadding.Top + DockPadding.Bottom;

            if (dlgControl != null)
            {
                height += dlgControl.Height;
                width += dlgControl.Width;
            }

            // Buttons are resized first, so the widths and heights summed below are their final
            // sizes.
            CalculateButtonSizes();

            if (dlgButtons != DialogButtons.None)
            {
                int maxButtonHeight = 0;
                int buttonsWidth = 0;
                for (int i = 0; i < buttonList.Length; i++)
                {
                    if (buttonList[i].btnControl != null)
                    {
                        if (buttonsWidth > 0) buttonsWidth += horzOffset;
                        buttonsWidth += buttonList[i].btnControl.Width;
                        maxButtonHeight = Math.Max(maxButtonHeight, buttonList[i].btnControl.Height);
                    }
                }
                // DockPadding.Bottom is added a second time as the gap between the content and the
                // button row.
                height += DockPadding.Bottom + maxButtonHeight;
                width = Math.Max(buttonsWidth + 2 * ButtonOffsetHorizontal, width);
            }

            return new System.Drawing.Size(width, height);
        }

        //---------------------------------------------------------------------------

        protected virtual void LayoutDialog()
        {
            SuspendLayout();

            // The client size is applied before MinimumSize is derived from it. Layout stays
            // suspended until the end, so no intermediate layout passes run.
            ClientSize = RequiredClientSize();
            if (forceMinSizeSet == true)
            {
                MinimumSize = new System.Drawing.Size(forceMinSize.Width + 2 * ButtonOffsetHorizontal, forceMinSize.Height + 2 * ButtonOffsetHorizontal);
            }
            else
            {
                // Example: a client size of 316x147 gives a minimum of 336x167, since 2*10 is
                // added in each direction.
                MinimumSize = new System.Drawing.Size(ClientSize.Width + 2 * ButtonOffsetHorizontal, ClientSize.Height + 2 * ButtonOffsetHorizontal);
            }

            if (dlgControl != null)
            {
                dlgControl.Location = new System.Drawing.Point(DockPadding.Left, DockPadding.Top);
                // The content is stretched to the full inner width, so it fills the space when the
                // button row is wider than the content.
                dlgControl.Width = ClientSize.Width - (DockPadding.Left + DockPadding.Right);
            }

            if (dlgButtons != DialogButtons.None)
            {
                // The button row sits a DockPadding.Bottom gap below the content, or at the top
                // padding when there is no content.
                int vPos = (dlgControl == null) ? DockPadding.Top : dlgControl.Location.Y + dlgControl.Height + DockPadding.Bottom;
                // hPos is the right edge of the next button to place and moves left as buttons are
                // placed.
                int hPos = ClientSize.Width - (DockPadding.Right + ButtonOffsetHorizontal);

                // This branch runs only when Cancel is the single button. The button is centred,
                // and its bottom-only anchor keeps it centred on resize. No AcceptButton is set in
                // this case.
                if (DialogButtons.Cancel == dlgButtons)
                {
                    // Only one button present => centered in X
                    buttonList[(int)DialogButtonIndex.Cancel].btnControl.Location =
                        new System.Drawing.Point((ClientSize.Width - buttonList[(int)DialogButtonIndex.Cancel].btnControl.Width) / 2, vPos);
                    buttonList[(int)DialogButtonIndex.Cancel].btnControl.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
                    this.Controls.Add(buttonList[(int)DialogButtonIndex.Cancel].btnControl);
                    this.CancelButton = buttonList[(int)DialogButtonIndex.Cancel].btnControl;
                }
                else
                {
                    // Move all buttons in 1 Block to then right border
                    int buttonOffset = DockPadding.Right;
                    int presentNumberOfDialogButton = 0;
                    int btnIndex0 = 0;
                    bool bFirst = true;
                    // Adjust the dialog button number(tab order).
                    // Traverses the buttonList reversaly
                    for (int i = buttonList.Length - 1; i >= 0; i--)
                    {
                        if (buttonList[i].btnControl != null)
                        {
                            presentNumberOfDialogButton++;
                            buttonList[i].btnControl.Location = new System.Drawing.Point(hPos - buttonList[i].btnControl.Width, vPos);
                            buttonList[i].btnControl.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
                            Controls.Add(buttonList[i].btnControl);

                            if (bFirst)
                            {
                                // Records the TabIndex of the rightmost button right after it was
                                // added; this becomes the base for the renumbering below.
                                btnIndex0 = buttonList[i].btnControl.TabIndex;
                                bFirst = false;
                            }
                            hPos -= (buttonList[i].btnControl.Width + buttonOffset);

                            if (DialogButtons.OK == buttonList[i].btnID)
                            {
                                // Only the OK entry becomes the form's AcceptButton, so Enter
                                // triggers it through ProcessDialogKey. Finish and Close do not.
                                buttonList[i].btnControl.IsAcceptButton = true;
                                this.AcceptButton = buttonList[i].btnControl;
                            }
                            else if (DialogButtons.Cancel == buttonList[i].btnID)
                            {
                                this.CancelButton = buttonList[i].btnControl;
                            }
                        }
                    }
                    // This pass assigns tab indexes in array order starting at btnIndex0, so
                    // tabbing runs left to right. With OK and Cancel, OK gets btnIndex0 and Cancel
                    // gets btnIndex0+1.
                    int maxDlgBtnNum = presentNumberOfDialogButton;
                    for (int i = 0; i < buttonList.Length; i++)
                    {
                        if (buttonList[i].btnControl != null)
                        {
                            int idx = presentNumberOfDialogButton - maxDlgBtnNum + btnIndex0;
                            buttonList[i].btnControl.TabIndex = idx;
                            maxDlgBtnNum--;
                        }
                    }
                }
            }
            ResumeLayout(false);
        }


        //---------------------------------------------------------------------------

        protected void EnableDisableButton(DialogButtons btnID, bool bEnable)
        {
            // Ids whose button does not exist are ignored without error.
            for (int i = 0; i < buttonList.Length; i++)
            {
                if (buttonList[i].btnControl != null && btnID == buttonList[i].btnID)
                {
                    buttonList[i].btnControl.Enabled = bEnable;
                }
            }
        }

        protected virtual void OnDialogButtonClicked(DialogButtons dlgBtn)
        {
            // Called for every button before any close caused by its DialogResult. It does nothing
            // when the content control lacks the notification interface. Derived classes may
            // override it to react to buttons themselves.
            if ((dlgControl as IDialogActionNotification) != null)
                (dlgControl as IDialogActionNotification).DialogAction(dlgBtn);
        }

        protected DialogButtons DialogButtons
        {
            get { return dlgButtons; }
            set
            {
                if (value != dlgButtons)
                {
                    // XOR gives the flags that were added or removed. Example: changing OK|Cancel
                    // to Cancel|Retry gives OK|Retry, so the OK button is disposed, a Retry button
                    // is created, and the Cancel button keeps its existing control. New buttons
                    // are only added to the form by the next LayoutDialog.
                    DialogButtons changed = (dlgButtons ^ value);
                    dlgButtons = value;

                    for (int i = 0; i < buttonList.Length; i++)
                    {
                        if ((int)buttonList[i].btnID == ((int)buttonList[i].btnID & (int)changed))
                        {
                            UpdateButton(ref buttonList[i], ((int)buttonList[i].btnID == ((int)buttonList[i].btnID & (int)dlgButtons)));
                        }
                    }
                }
            }
        }

        protected DialogResult DialogShow(IWin32Window parentControl)
        {
            // The owner is stored, not just used for this call, so later calls to DialogShow()
            // reuse it.
            win32Parent = parentControl;
            return DialogShow();
        }

        protected DialogResult DialogShow()
        {
            // When the form is already visible, nothing is laid out or shown again, and the
            // current DialogResult is returned.
            if (!Visible)
            {
                LayoutDialog();
                // The result is cleared before showing, so a value left from an earlier display is
                // not returned.
                DialogResult = DialogResult.None;

                // The content control gets the activating call before the activated call, both
                // with true, before the form appears.
                if ((dlgControl as IWizardPageNotification) != null)
                {
                    (dlgControl as IWizardPageNotification).WizardPageActivating(true);
                    (dlgControl as IWizardPageNotification).WizardPageActivated(true);
                }

                switch (dlgStyle)
                {
                    case DialogStyle.Modal:
                        {
                            IWin32Window ownerWindow = DialogParentWindow();

                            // An active command UI freeze is lifted before ShowDialog blocks in
                            // its modal loop.
                            if (UIFreezeHandler.IsCommandUpdateUIFreezeActive)
                            {
                                UIFreezeHandler.UnFreezeCommandUpdateUI();
                            }

                            try
                            {
                                if (ownerWindow != null)
                                {
                                    ShowDialog(ownerWindow);
                                }
                                else
                                {
                                    ShowDialog();
                                }
                            }
                            finally
                            {
                                // Runs even when ShowDialog throws, so the key-pressed state is
                                // always reset after a modal display.
                                UIFreezeHandler.ResetKeyPressedState();
                            }
                            break;
                        }
                    case DialogStyle.Modeless:
                        {
                            // Show returns at once, so for a modeless dialog DialogShow returns
                            // the None set above. Refresh paints the form immediately.
                            Show();
                            Refresh();
                            break;
                        }
                }
            }
            return DialogResult;
        }

        //---------------------------------------------------------------------------

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DialogBase));

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.DefaultPropertyBackColor;
            this.ClientSize = new System.Drawing.Size(500, 300);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogBase";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        }

        //---------------------------------------------------------------------------

        private void PostInitializeComponent()
        {
            this.FormType = ThemeBorderStyle.DialogWindow;
        }

        //---------------------------------------------------------------------------

        private IWin32Window DialogParentWindow()
        {
            // Order of choice: the explicitly given parent, then the workbench MainWindow, then
            // null. A null owner leads to ShowDialog() without an owner.
            IWin32Window ownerWindow = win32Parent;
            if (ownerWindow == null && UtahApplication.SnapinContext != null)
            {
                IWorkbenchFrame workBenchFrame = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                if (workBenchFrame != null)
                {
                    ownerWindow = workBenchFrame.MainWindow;
                }
            }
            return ownerWindow;
        }

        //---------------------------------------------------------------------------

        private void CalculateButtonSizes()
        {
            // the button size values of 10000 are invalid
            if (customButtonSize.Width == 10000 || customButtonSize.Height == 10000)
            {
                return;
            }

            // A real custom size is applied unchanged to every existing button, without measuring.
            if (customButtonSize.Equals(Size.Empty) == false)
            {
                for (int i = 0; i < buttonList.Length; i++)
                {
                    if (buttonList[i].btnControl != null)
                    {
                        buttonList[i].btnControl.Size = customButtonSize;
                    }
                }
                return;
            }

            // Collects the widest measured text and the largest font height, plus the largest
            // current button size, across all existing buttons.
            Size textSize = new System.Drawing.Size(0, 0);
            Size buttonSize = new System.Drawing.Size(0, 0);

            using (System.Drawing.Graphics g = CreateGraphics())
            {
                for (int i = 0; i < buttonList.Length; i++)
                {
                    if (buttonList[i].btnControl != null)
                    {
                        try
                        {
                            System.Drawing.SizeF tsize = g.MeasureString(buttonList[i].btnControl.Text, Font);
                            textSize.Width = Math.Max(textSize.Width, (int)Math.Round(tsize.Width));
                            textSize.Height = Math.Max(textSize.Height, Font.Height);
                            buttonSize.Width = Math.Max(buttonSize.Width, buttonList[i].btnControl.Size.Width);
                            buttonSize.Height = Math.Max(buttonSize.Height, buttonList[i].btnControl.Size.Height);
                        }
                        catch (Exception e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                    }
                }
            }
            // Example: a widest text of 52.4 rounds to 52 and becomes 67, and a font height of 15
            // becomes 27. A button whose resource size is 75x23 then raises the width to 75, so
            // every button gets 75x27.
            textSize.Width += 15;
            textSize.Height += 12;
            if (buttonSize.Width > textSize.Width)
            {
                textSize.Width = buttonSize.Width;
            }

            if (buttonSize.Height > textSize.Height)
            {
                textSize.Height = buttonSize.Height;
            }

            for (int i = 0; i < buttonList.Length; i++)
            {
                if (buttonList[i].btnControl != null)
                {
                    buttonList[i].btnControl.Size = textSize;
                }
            }
        }

        //---------------------------------------------------------------------------
        private void UpdateButton(ref DialogButtonMember btnMember, bool bAvailable)
        {
            if (bAvailable)
            {
                // Size and text come from the DialogBase resource set in this assembly, using keys
                // resName + ".Size" and resName + ".Text". A failed lookup is logged and the
                // button keeps its default for that property.
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog.DialogBase", System.Reflection.Assembly.GetAssembly(typeof(DialogBase)));
                btnMember.btnControl = new Button();
                if(btnMember.btnControl != null)
                {
                    IAutotestSupport autoTestBtn = btnMember.btnControl as IAutotestSupport;
                    if (autoTestBtn != null)
                    {
                        // The autotest id comes from the buttonList entry, and the info is the
                        // last value given through AutoTestInfo.
                        autoTestBtn.SetAutotestId(btnMember.autoTestID);
                        autoTestBtn.SetAutotestInfo(autoTestInfo);
                    }
                    try
                    {
                        btnMember.btnControl.Size = (System.Drawing.Size)resources.GetObject(btnMember.resName + ".Size");
                    }
                    catch (SystemException sysExp)
                    {
                        ErrorService.AddMessageToLogFile(this, sysExp);
                    }

                    try
                    {
                        btnMember.btnControl.Text = resources.GetString(btnMember.resName + ".Text");
                    }
                    catch (SystemException expText)
                    {
                        ErrorService.AddMessageToLogFile(this, expText);
                    }

                    btnMember.btnControl.FlatStyle = FlatStyle.Flat;
                    btnMember.btnControl.FlatAppearance.BorderSize = 1;
                    // The Click handler sends the id to OnDialogButtonClicked. The assigned
                    // DialogResult lets a modal form close on click for any result other than
                    // None.
                    btnMember.btnControl.Click += new EventHandler(DialogButtons_Clicked);
                    btnMember.btnControl.DialogResult = btnMember.dlgResult;
                }
            }
            else if (btnMember.btnControl != null)
            {
                // Removing a flag disposes its button and nulls the entry, so layout and the
                // enable, style and autotest loops skip it.
                btnMember.btnControl.Dispose();
                btnMember.btnControl = null;
            }
        }

        //---------------------------------------------------------------------------

        private void DialogButtons_Clicked(object obj, EventArgs e)
        {
            for (int i = 0; i < buttonList.Length; i++)
            {
                // The clicked button is matched by reference to find its id.
                if (obj == buttonList[i].btnControl)
                {
                    OnDialogButtonClicked(buttonList[i].btnID);
                    break;
                }
            }
        }
    }
}
