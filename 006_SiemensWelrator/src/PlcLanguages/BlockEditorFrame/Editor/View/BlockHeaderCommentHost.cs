namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
#pragma warning disable 1591
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.UI.Controls.WindowlessFramework;
    using Siemens.Automation.UI.Dpi;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;

    /// <summary>
    /// Host for the block header comment. It sizes itself to fit the collapsible text box and
    /// passes every command on to that text box.
    /// </summary>
    public class BlockHeaderCommentHost : AbstractUIControlWindowless, ICommandTarget, IBlockHeaderCommentHost
    {
        #region fields

        /// <summary>
        /// Extra height in pixels below the text box. It is not DPI scaled, unlike the starting
        /// text box height.
        /// </summary>
        private const int c_LineGap = 5;

        /// <summary>
        /// The control to display the textual content of the comment.
        /// </summary>
        private readonly CollapsableTextBoxElement m_CommentTextBox;

        #endregion fields

        #region construction

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public BlockHeaderCommentHost()
        {
            m_CommentTextBox = new CollapsableTextBoxElement();
            // The element is initialized before any of its properties are set.
            m_CommentTextBox.Initialize();
            m_CommentTextBox.PromptText = new MultiLanguageString("HeadingBlockCommentDefault", typeof(GeneralResources));
            m_CommentTextBox.ShowPromptText = true;
            // The width is left as it is and only the starting height is scaled for DPI. For
            // example, 20 becomes 30 pixels at 150 percent scaling.
            m_CommentTextBox.Size = new Size(m_CommentTextBox.Width, DpiAwarenessHelper.GetScaledValue(20));
            m_CommentTextBox.Multiline = true;
            ChildUIElements.Add(m_CommentTextBox);
            // The handler is attached last, so the setup above does not resize the host. Its
            // height is only synced on later text box size changes.
            m_CommentTextBox.SizeChanged += this.CommentTextBox_SizeChanged;
        }

        #endregion construction

        #region public things

        /// <summary>
        /// Gets the TextBox used for the comment.
        /// </summary>
        public ICollapsableTextBox CommentTextBox
        {
            get{ return m_CommentTextBox; }
        }

        /// <summary>
        /// Sets the comment text.
        /// </summary>
        public void SetCommentText(string comment)
        {
            // A null comment is an error, but an empty string is not an error.
            if (comment == null)
            {
                throw new System.ArgumentNullException("comment");
            }
                    
            // An empty comment is ignored, so the old text and the prompt text stay in place. This
            // method cannot clear an existing comment.
            if (m_CommentTextBox != null && comment.Length > 0)
            {
                m_CommentTextBox.Text = comment;
            }
        }

        #endregion public things

        #region event handling

        /// <summary>
        /// This event handler is called when the size of the comment text box changed.
        /// </summary>
        private void CommentTextBox_SizeChanged(object sender, EventArgs e)
        {
            // The host grows and shrinks with the text box, for example when it expands or
            // collapses. A 40 pixel box gives a 45 pixel host.
            this.Height = m_CommentTextBox.Height + c_LineGap;
        }

        #endregion event handling

        #region overrides

        /// <summary>
        /// Paints this control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // fill an empty background
            using (var backgroundBrush = new SolidBrush(this.BackColor))
            {
                // The whole client area is filled with BackColor so no old content shows through
                // around the text box.
                e.Graphics.FillRectangle(backgroundBrush, new Rectangle(0, 0, this.Width, this.Height));
            }
        }

        /// <summary>
        /// Creates a macro from the given command, if requested by that command.
        /// </summary>
        /// <param name="command">The command requesting a macro.</param>
        /// <returns>The name of the macro.</returns>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            // All ICommandTarget members pass straight to the text box, so the host handles
            // exactly the commands the text box handles.
            return this.m_CommentTextBox.CreateMacro(command);
        }

        /// <summary>
        /// Executes the Wrapped in command.
        /// </summary>
        /// <param name="command">The command to execute</param>
        /// <returns>Indicates whether command was successfully executed or not.</returns>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            return this.m_CommentTextBox.Execute(command);
        }

        /// <summary>
        /// Returns a description of the given command.
        /// </summary>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription
                                         , out MultiLanguageString detailedDescription
                                         , out MultiLanguageString tooltipText)
        {
            this.m_CommentTextBox.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }

        /// <summary>
        /// Retrieves the undo behavior of the target for the specified command.
        /// </summary>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return this.m_CommentTextBox.GetUndoBehavior(command);
        }

        /// <summary>
        /// Checks whether this command is handled by this command target.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return this.m_CommentTextBox.IsResponsible(command);
        }

        /// <summary>
        /// Checks whether the given command should be enabled, checked and visible.
        /// </summary>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return this.m_CommentTextBox.UpdateCommandUI(command, updateUI);
        }

        /// <summary>
        /// Disposes this control and its contents.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The text box is disposed only on an explicit Dispose, not from a finalizer, because
            // it is a managed object.
            base.Dispose(disposing);

            if (disposing)
            {
                m_CommentTextBox?.Dispose();
            }
        }

        #endregion overrides

        #region explicit interface implementation

        /// <inheritdoc />
        event EventHandler IBlockHeaderCommentHost.SizeChanged
        {
            add
            {
                // The interface event is mapped onto the control's own SizeChanged event.
                // Subscribers are notified when the height follows the text box.
                SizeChanged += value;
            }
            remove
            {
                SizeChanged -= value;
            }
        }

        ///<inheritdoc/>
        Rectangle IBlockHeaderCommentHost.RectangleToScreen(Rectangle rect)
        {
            return this.RectangleToScreen(rect);
        }

        #endregion explicit interface implementation
    }
#pragma warning restore 1591
}
