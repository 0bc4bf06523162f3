// Stands in for the host framework's Siemens.Automation.UI.Controls class GraphicsContainer, as the PLC languages name it:
// a control that shows an image (e.g. a navigation button).
namespace Siemens.Automation.UI.Controls
{
    public class GraphicsContainer : System.Windows.Forms.PictureBox
    {
        /// <summary>The image shown; the one under the mouse is OverImage.</summary>
        public System.Drawing.Image NormalImage { get; set; }

        public System.Drawing.Image OverImage { get; set; }

        public bool ButtonMode { get; set; }

        public bool AllowImageDragDrop { get; set; }

        public bool CanDrawFocusLine { get; set; }

        public bool UseMnemonic { get; set; }

        public bool UseVisualStyleBackColor { get; set; }

        /// <summary>Whether the control takes the size of its image.</summary>
        public GraphicsContainerResizeModes ResizeMode
        {
            get { return SizeMode == System.Windows.Forms.PictureBoxSizeMode.AutoSize ? GraphicsContainerResizeModes.ResizeControltoBitmap : GraphicsContainerResizeModes.NoResize; }
            set { SizeMode = value == GraphicsContainerResizeModes.ResizeControltoBitmap ? System.Windows.Forms.PictureBoxSizeMode.AutoSize : System.Windows.Forms.PictureBoxSizeMode.Normal; }
        }

        /// <summary>Whether the control draws a border around its image.</summary>
        public bool Border
        {
            get { return BorderStyle != System.Windows.Forms.BorderStyle.None; }
            set { BorderStyle = value ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None; }
        }

        /// <summary>The image shown; the control keeps it when it is disposed (its owner disposes the image after it),
        /// where Mono's picture box lets it go.</summary>
        public new System.Drawing.Image Image
        {
            get { return base.Image ?? m_Image; }
            set { m_Image = value; base.Image = value; }
        }

        private System.Drawing.Image m_Image;
    }
}
