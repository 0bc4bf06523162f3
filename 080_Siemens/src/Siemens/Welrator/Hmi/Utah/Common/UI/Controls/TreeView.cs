/*
 * A Windows Forms tree view that adds decorator settings, automation test identity and an event
 * raised when the view scrolls or receives timer or mouse-wheel messages. It also filters
 * characters typed while a node label is being edited. OnBeforeLabelEdit records the node being
 * edited and OnAfterLabelEdit clears it. While a node is recorded, ProcessDialogChar and
 * PreProcessMessage reject any character listed as a dead character by the configured input
 * constraints and show a balloon message over that node. An accepted character hides the balloon
 * again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Summary for TreeView.
    /// </summary>
    [DesignerCategory("None")]
    public class TreeView : System.Windows.Forms.TreeView, IDecorator, IAutotestSupport
    {
        #region fields
        /// <summary>
        /// Decorator values are only stored here; the two virtual Set hooks below decide what
        /// actually gets stored.
        /// </summary>
        protected DecoratorType decoratorType;
        protected DecoratorStyle decoratorStyle;
        protected int decoratorSpacing;
        /// <summary>
        /// Created the first time a balloon is shown with non-empty text, then reused; released in
        /// Dispose.
        /// </summary>
        private MessageBalloonWindow balloonWindow;
        /// <summary>
        /// Non-null only between the start of an uncancelled label edit and its end; it switches on
        /// character filtering and gives the balloon its position.
        /// </summary>
        private TreeNode editNode;
        /// <summary>
        /// Holds the autotest text and id plus the window handle, which follows the handle's
        /// creation and destruction.
        /// </summary>
        TestInfoHolder testInfoHolder = new TestInfoHolder();
        /// <summary>
        /// Null or empty means every character is accepted and the balloon is left untouched.
        /// </summary>
        private Base.IUserInputConstraints[] ifUserInputConstraints = null;

        #endregion fields
        #region events
        /// <summary>
        /// Raised from DefWndProc with the current SelectedNode, which may be null, and
        /// TreeViewAction.Unknown.
        /// </summary>
        public event TreeViewEventHandler AfterSelectedNodeMoved;
        protected virtual void OnAfterSelectedNodeMoved(TreeViewEventArgs e)
        {
            if (AfterSelectedNodeMoved != null)
            {
                AfterSelectedNodeMoved(this, e);
            }
        }

        /// <summary>
        /// Bounds are in this control's client coordinates; Rectangle.Empty when nothing is
        /// selected.
        /// </summary>
        public Rectangle SelectedNodeRect
        {
            get
            {
                TreeNode tn = this.SelectedNode;
                if (tn != null)
                {
                    return tn.Bounds;
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
        }

        #endregion events

        public TreeView()
            : base()
        {
            decoratorType = DecoratorType.None;
            decoratorStyle = DecoratorStyle.Auto;//<- use Appearance object of the control

            decoratorSpacing = 0;

            // Reduces flicker when the tree is repainted.
            this.DoubleBuffered = true;

            this.Font = UI.Theme.FontMetrics.TreeView_Font;
            this.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (ifUserInputConstraints != null)
                {
                    ifUserInputConstraints = null;
                }

                // The field is reset so that a later ShowBalloon call would create a fresh window.
                if (balloonWindow != null)
                {
                    balloonWindow.Hide();
                    balloonWindow.Dispose();
                    balloonWindow = null;
                }
            }
        }

        #region decorator
        /// <summary>
        /// Specify the type of the decoration to be used. 
        /// The decoration type specifies mainly the location of the decoration (inside/outside).
        /// </summary>
        [Category("Decorator"), Description("Specify the type of the decoration to be used. The decoration type specifies mainly the location of the decoration (inside/outside)."), DefaultValue(DecoratorType.None)]
        public DecoratorType DecorationType
        {
            get { return this.decoratorType; }
            // The value passes through the virtual hook, so a subclass can replace it; the base
            // hook stores it unchanged.
            set { this.decoratorType = this.SetDecorationType(value); }
        }

        /// <summary>
        /// Specify the decoration style to be used for this control.
        /// </summary>
        [Category("Decorator"), Description("Specify the decoration style to be used for this control."), DefaultValue(DecoratorStyle.Auto)]
        public DecoratorStyle DecorationStyle
        {
            get { return this.decoratorStyle; }
            set { this.decoratorStyle = this.SetDecorationStyle(value); }
        }

        /// <summary>
        /// Specify the width of an additional border in the background color of the control in between the control and the decorator.
        /// </summary>
        [Category("Decorator"), Description("Specify the width of an additional border in the background color of the control in between the control and the decorator."), DefaultValue(0)]
        public int DecorationSpacing
        {
            get { return this.decoratorSpacing; }
            // Stored as given, with no range check.
            set { this.decoratorSpacing = value; }
        }

        protected virtual DecoratorType SetDecorationType(DecoratorType newValue)
        {
            return newValue;
        }

        protected virtual DecoratorStyle SetDecorationStyle(DecoratorStyle newValue)
        {
            return newValue;
        }
        #endregion decorator


        #region ScrollWindwo

        /// <summary>
        /// The base procedure runs first, so when the event fires the scroll has already been
        /// applied. Any exception from event handlers is logged rather than let out of the window
        /// procedure.
        /// </summary>
        protected override void DefWndProc(ref System.Windows.Forms.Message msg)
        {
            base.DefWndProc(ref msg);

            try
            {
                if ( 
                    ( msg.Msg == (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages.WM_VSCROLL ) ||
                    ( msg.Msg ==  (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages.WM_TIMER ) ||
                    ( msg.Msg ==  (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages.WM_MOUSEWHEEL )
                    )
                {
                    TreeViewEventArgs e = new TreeViewEventArgs(this.SelectedNode, TreeViewAction.Unknown);
                    OnAfterSelectedNodeMoved(e);
                }
            }
            catch (Exception e)
            {
                ErrorService.AddMessageToLogFile(this,e);
            }
        }

        #endregion


        #region IAutotestSupport Members

        public void SetAutotestInfo(string info)
        {
            testInfoHolder.TestInfoText = info;
        }

        public void SetAutotestId(string id)
        {
            testInfoHolder.AutotestId = id;
        }

        #endregion

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The handle is handed over only after the base has created it; it is reset to
            // IntPtr.Zero before the base destroys it, so the holder does not keep a handle that
            // is about to go away.
            this.testInfoHolder.Handle = this.Handle;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            this.testInfoHolder.Handle = IntPtr.Zero;
            base.OnHandleDestroyed(e);
        }
        
        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);

            // base.OnBeforeLabelEdit raises BeforeLabelEdit, so a handler that sets CancelEdit
            // stops the node from being recorded and no filtering happens.
            if ((e != null) && (e.CancelEdit == false))
            {
                this.editNode = e.Node;
            }
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            // Cleared before AfterLabelEdit handlers run, so they already see no active edit.
            this.editNode = null;

            base.OnAfterLabelEdit(e);
        }

        protected override bool ProcessDialogChar(char charData)
        {
            // Returning true marks the character as handled, so the base never processes a
            // rejected character; the true argument requests the balloon.
            if ( this.editNode != null && !IsInputConstraintsMatchingChar(charData, true))
            {
                return true;
            }

            return base.ProcessDialogChar(charData);
        }

        public override bool PreProcessMessage(ref Message msg)
        {
            // WParam of WM_CHAR carries the character code. The node must also still report
            // IsEditing. For example, if a constraint lists '/' as dead, typing '/' returns true
            // and the message is dropped before the label edit box receives it.
            if ((this.editNode != null && this.editNode.IsEditing) &&
                msg.Msg == (int)Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.WindowsMessages.WM_CHAR &&
                !IsInputConstraintsMatchingChar((char)msg.WParam, true))
                    return true;

            return base.PreProcessMessage(ref msg);
        }

        #region Eingabebeschränkungen

        /// <summary>
        /// Write-only; the array reference replaces any earlier one.
        /// </summary>
        public Base.IUserInputConstraints[] UserInputConstraints
        {
            set
            {
                this.ifUserInputConstraints = value;
            }
        }

        /// <summary>
        /// Überprüfen, ob der eingegebene Wert den Eingabebeschränkungen entspricht.
        /// </summary>
        protected virtual bool IsInputConstraintsMatchingChar(char charCode, bool bNotifyBalloon)
        {
            // Constraints are scanned in order until the first one whose DeadCharacters contains
            // the character; that constraint's whole array goes into the message. Example: A has
            // {'a','b'} and B has {'c'}; for 'c', A does not match, B does, the result is false
            // and the message lists {'c'}.
            bool bResult = true;
            char[] deadCharsFound = new char[0];

            if (this.ifUserInputConstraints != null && this.ifUserInputConstraints.Length > 0)
            {
                // The bResult test ends the outer loop right after a match.
                for (int i = 0; i < this.ifUserInputConstraints.Length && bResult != false; i++)
                {
                    if (ifUserInputConstraints[i].DeadCharacters != null &&  
                        ifUserInputConstraints[i].DeadCharacters.Length > 0)
                    {
                        char[] deadChars = ifUserInputConstraints[i].DeadCharacters;

                        for (int c = 0; c < deadChars.Length; c++)
                        {
                            if (charCode == deadChars[c])
                            {
                                bResult = false;
                                deadCharsFound = deadChars;
                                // Leaves only the inner loop; the outer loop then stops through
                                // bResult.
                                break;
                            }
                        }
                    }
                }

                // The balloon appears only for a rejected character when notification is asked
                // for; every other outcome hides it.
                if (bResult == false && bNotifyBalloon != false)
                {
                    this.ShowBalloon(StringResource.GetInputDeadCharactersString(deadCharsFound));
                }
                else
                {
                    this.HideBalloon();
                }
            }

            return bResult;
        }

        protected void ShowBalloon(StringResourceID stringID)
        {
            // The resource string is resolved with no format arguments.
            ShowBalloon(StringResource.GetString(stringID, new object[0]));
        }

        protected void ShowBalloon(string textToShow)
        {
            // Null or empty text changes nothing: the balloon is neither shown nor hidden.
            if (textToShow != null && textToShow.Length > 0)
            {
                if (this.balloonWindow == null)
                {
                    this.balloonWindow = new MessageBalloonWindow();
                }
                if (this.balloonWindow != null)
                {
                    // The balloon is placed at editNode's bounds converted to screen coordinates,
                    // so this overload needs a label edit in progress.
                    this.balloonWindow.Text = textToShow;

                    // use editNode.Bounds instead of SelectedNode.Bounds 
                    this.balloonWindow.Show(this, this.RectangleToScreen(this.editNode.Bounds));
                }
            }
        }

        /// <summary>
        /// The caller supplies a rectangle already in screen coordinates; an empty rectangle or
        /// empty text skips the call.
        /// </summary>
        protected void ShowBalloon(System.Drawing.Rectangle screenRectangle, string textToShow)
        {
            if (textToShow != null && textToShow.Length > 0 && screenRectangle.IsEmpty == false)
            {
                if (this.balloonWindow == null)
                {
                    this.balloonWindow = new MessageBalloonWindow();
                }
                if (this.balloonWindow != null)
                {
                    this.balloonWindow.Text = textToShow;
                    this.balloonWindow.Show(this, screenRectangle);
                }
            }
        }

        protected void HideBalloon()
        {
            // Only hides the window; it is kept for the next ShowBalloon.
            if (this.balloonWindow != null && this.balloonWindow.Visible == true)
            {
                this.balloonWindow.Hide();
            }
        }
        #endregion

        #region IDecorator Members

        /// <summary>
        /// Explicit interface member that reports Control.Visible to decorator code.
        /// </summary>
        bool IDecorator.Visible
        {
            get { return this.Visible; }
        }

        #endregion
    }
}
