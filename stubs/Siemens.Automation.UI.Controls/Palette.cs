// Stands in for the host framework's Siemens.Automation.UI.Controls class Palette, as the PLC languages name it: a
// control that the block editor's details palettes derive from and that dialogs place their controls in.
namespace Siemens.Automation.UI.Controls
{
    public class Palette : System.Windows.Forms.UserControl
    {
        private bool m_Collapsed;

        public string Caption { get; set; }

        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageCaption { get; set; }

        public string StatusText { get; set; }

        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageStatusText { get; set; }

        public System.Drawing.Icon StatusIcon { get; set; }

        /// <summary>The control shown below the header; the palette's content.</summary>
        public System.Windows.Forms.Control ChildContainer { get; set; }

        public System.Windows.Forms.Control ExtraControl { get; set; }

        public System.Windows.Forms.Control FloatControl { get; set; }

        public Siemens.Automation.UI.Theming.Theme Theme { get; set; }

        public RendererStyles RendererStyle { get; set; }

        public int HeaderHeight { get; set; }

        public int ContainerHeight { get; set; }

        public bool HeaderHotSpot { get; set; }

        public bool Selectable { get; set; }

        public bool Collapsible { get; set; } = true;

        /// <summary>Whether only the header shows; a change raises CollapsedChanged.</summary>
        public bool Collapsed
        {
            get { return m_Collapsed; }
            set
            {
                if (m_Collapsed == value)
                {
                    return;
                }
                m_Collapsed = value;
                CollapsedChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public event PaletteOnCollapsedChangedEventHandler CollapsedChanged;
    }
}
