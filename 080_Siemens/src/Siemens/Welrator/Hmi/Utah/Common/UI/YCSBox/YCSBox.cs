namespace Siemens.Welrator.Hmi.Utah.Common.UI.YCSBox
{
    using System;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.Services.Interfaces;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.TypeEditors;

    /// <summary>
    /// Represents the Draw YCSBox User Control with Text Box and Button
    /// </summary>
    public class YCSBox : Controls.UserControl
    {
        #region private fields

        /// <summary>
        /// Reference to <see cref="TextBox"/> object
        /// </summary>
        private Controls.TextBox textBox;

        /// <summary>
        /// Reference to <see cref="Button"/> object
        /// </summary>
        private Controls.Button button;

        /// <summary>
        /// instance of char
        /// </summary>
        private Char passChar;

        #endregion
        #region public Fields
        /// <summary>
        /// Gets or sets the UserInputConstraints of the text box
        /// </summary>
        public IUserInputConstraints[] TextBoxUserInputConstraints
        {
            get
            {
                return textBox.UserInputConstraints;
            }
            set
            {
                textBox.UserInputConstraints = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the TextBox text is displayed as 
        /// the password character or as the actual text.
        /// </summary>
        public Char PasswordChar
        {
            set
            {
                textBox.PasswordChar = value;
            }
            get { return textBox.PasswordChar; }
        }

        #endregion
 
        #region public events

        /// <summary>
        ///   This event needs to be implemented, because the design editor calls this 
        ///   control as type editor control, which means that the editor casts this 
        ///   control to System.Windows.Forms.Control
        /// </summary>
        public EventHandler TextChanged;

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets text of textbox
        /// </summary>
        public override String Text
        {
            get
            {
                return textBox.Text;
            }
            set
            {
                textBox.Text = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        ///   Constructs a new instance of YCSBox
        /// </summary>
        public YCSBox()
        {
            // The eye picture is loaded here so the button never shows up blank before the first
            // press; the resources are read again on every press.
            InitializeComponent();

            //Default picture
            LoadCloseEyePicture();
        }

        private void InitializeComponent()
        {
            this.textBox = new Controls.TextBox();
            this.button = new Controls.Button();
            base.SuspendLayout();

            this.textBox.FinishProvider = null;
            this.textBox.ImeMode = global::System.Windows.Forms.ImeMode.NoControl;
            this.textBox.Location = new global::System.Drawing.Point(27, 69);
            this.textBox.Name = "textBox";
            this.textBox.Size = new global::System.Drawing.Size(100, 20);
            this.textBox.SolutionProvider = null;
            this.textBox.TabIndex = 0;
            this.textBox.UserInputConstraints = null;
            this.textBox.TextChanged += new global::System.EventHandler(this.textBox_TextChanged);
            // 
            // button
            // 
            this.button.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.button.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.button.IsSelectable = true;
            this.button.Location = new global::System.Drawing.Point(94, 76);
            this.button.Name = "button";
            this.button.Size = new global::System.Drawing.Size(33, 23);
            this.button.TabIndex = 1;
            this.button.UseVisualStyleBackColor = true;
            this.button.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.button.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.button_MouseUp);

            this.Controls.Add(this.button);
            this.Controls.Add(this.textBox);
            this.Name = "YCSBox";
            this.Size = new global::System.Drawing.Size(139, 120);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Resize on size changed
        /// </summary>
        /// <param name="e">EventArgs Object's reference</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // base.OnSizeChanged raises SizeChanged for subscribers; then the inner layout is redone.
            base.OnSizeChanged(e);
            AfterSizeChanged();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only the left button toggles the reveal; a right or middle click leaves the mask and the
        /// picture unchanged.
        /// </summary>
        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // The mask is lifted only when there is text and a mask is set, and passChar keeps it
            // so the mouse-up can put it back.
            if (!String.IsNullOrEmpty(textBox.Text) && textBox.PasswordChar != '\0')
            {
                passChar = textBox.PasswordChar;
                textBox.PasswordChar = '\0';
            }

            LoadOpenEyePicture();
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // passChar is cleared after the restore, so a release only brings back a mask that
            // the matching press lifted.
            if (!String.IsNullOrEmpty(textBox.Text) && passChar != '\0')
            {
                textBox.PasswordChar = passChar;
                passChar = '\0';
            }

            LoadCloseEyePicture();
        }

        /// <summary>
        /// Adjuste the location and size of button and textbox
        /// </summary>
        private void AfterSizeChanged()
        {
            textBox.Size = Size;
            textBox.Location = Point.Empty;

            // The button is a square as tall as the text box and sits over its right end, for
            // example 20 by 20 at x = 80 in a 100 wide box.
            button.Size = new Size(textBox.Height, textBox.Height);
            button.Location = new Point(textBox.Width - button.Width, 0);
        }

        /// <summary>
        /// Load the open eye picture of the button
        /// </summary>
        private void LoadOpenEyePicture()
        {
            LoadPicture("openeye");
        }

        /// <summary>
        /// Load the closed eye picture of the button
        /// </summary>
        private void LoadCloseEyePicture()
        {
            LoadPicture("closeeye");
        }

        private void LoadPicture(string name)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The resource name is built from a fixed prefix and the picture name, so renaming the
            // png files or moving them to another folder breaks the lookup at run time.
            Image image = Image.FromStream(myAssembly.GetManifestResourceStream("Startup.Common.UI.YCSBox." + name + ".png"));
            if (image != null)
            {
                Image oldImage = button.BackgroundImage;
                button.BackgroundImage = image;
                if (oldImage != null)
                {
                    oldImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Notify on text change in text box
        /// </summary>
        /// <param name="sender">sender component</param>
        /// <param name="e">Event argument object</param>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // The field is re-raised with this control as sender, so listeners that see this
            // control as a plain Control get text changes from the inner box.
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Shows a yellow balloon
        /// </summary>
        /// <param name="textToShow">Text to shown in the yellow balloon</param>
        public void ShowBalloon(string textToShow)
        {
            textBox.ShowBalloon(textToShow);
        }

        #endregion
    }
}
