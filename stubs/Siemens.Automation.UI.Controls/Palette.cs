// Stands in for the host framework's Siemens.Automation.UI.Controls class Palette, as the PLC languages name it: a
// control that the block editor's details palettes derive from and that dialogs place their controls in. Under its
// header (caption, status) it shows its child container unless it is collapsed.
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.UI.Controls
{
    public class Palette : System.Windows.Forms.UserControl
    {
        private bool m_Collapsed;
        private Control m_ChildContainer;
        private MultiLanguageString m_MultiLanguageCaption;

        /// <summary>The control shown below the header.</summary>
        public Control ChildContainer
        {
            get { return m_ChildContainer; }
            set
            {
                m_ChildContainer = value;
                if (value != null)
                    value.Visible = !m_Collapsed;
            }
        }

        /// <summary>Whether only the header shows.</summary>
        public bool Collapsed
        {
            get { return m_Collapsed; }
            set
            {
                if (m_Collapsed == value)
                    return;
                m_Collapsed = value;
                if (m_ChildContainer != null)
                    m_ChildContainer.Visible = !value;
                CollapsedChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public event PaletteOnCollapsedChangedEventHandler CollapsedChanged;

        /// <summary>The height of the child container while the palette is open.</summary>
        public int ContainerHeight { get; set; }

        public int HeaderHeight { get; set; } = 22;

        /// <summary>A control shown in the header, right of the caption.</summary>
        public Control ExtraControl { get; set; }

        public Control FloatControl { get; set; }

        public Image StatusIcon { get; set; }

        public string StatusText { get; set; }

        public RendererStyles RendererStyle { get; set; }

        /// <summary>The header's caption in all languages; setting it shows it as the palette's text.</summary>
        public MultiLanguageString MultiLanguageCaption
        {
            get { return m_MultiLanguageCaption; }
            set
            {
                m_MultiLanguageCaption = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }
    }
}
