// Stands in for the host framework's Siemens.Automation.UI.Controls class Palette, as the PLC languages name it: a
// control that the block editor's details palettes derive from and that dialogs place their controls in.
namespace Siemens.Automation.UI.Controls
{
    public class Palette : System.Windows.Forms.UserControl
    {
        private bool m_Collapsed;

        /// <summary>Whether only the palette's header shows.</summary>
        public bool Collapsed
        {
            get => m_Collapsed;
            set
            {
                if (m_Collapsed == value)
                    return;
                m_Collapsed = value;
                CollapsedChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public event System.EventHandler CollapsedChanged;

        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageCaption { get; set; }

        public RendererStyles RendererStyle { get; set; }

        public string StatusText { get; set; }

        public System.Drawing.Image StatusIcon { get; set; }

        /// <summary>The control the palette holds under its header.</summary>
        public System.Windows.Forms.Control ChildContainer { get; set; }

        public System.Windows.Forms.Control ExtraControl { get; set; }

        public System.Windows.Forms.Control FloatControl { get; set; }

        /// <summary>The height of the palette's header.</summary>
        public int HeaderHeight { get; set; } = 24;

        /// <summary>The height the held control takes.</summary>
        public int ContainerHeight => ChildContainer?.Height ?? 0;
    }
}
