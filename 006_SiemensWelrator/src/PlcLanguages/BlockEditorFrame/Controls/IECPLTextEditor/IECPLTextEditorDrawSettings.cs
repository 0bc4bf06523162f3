/*
 * Adds fixed colors for info text in its active and inactive states and for info borders to the
 * base draw settings, and overrides the two details-overlay background colors. The two info text
 * colors are set once in the constructor; the others are built on each read.
 */
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    public class IECPLTextEditorDrawSettings : Siemens.Automation.CommonServices.TextEditor.PLIDrawSettings
    {
        private readonly Color m_InfoActiveForeColor;
        private readonly Color m_InfoInactiveForeColor;

        public Color InfoActiveForeColor => m_InfoActiveForeColor;

        public Color InfoInactiveForeColor => m_InfoInactiveForeColor;

        public Color InfoBorderColor => Color.FromArgb(189, 189, 239);

        public Color InfoDetailsBorderColor => Color.Blue;

        public override Color DetailsOverlayBackColor => Color.FromArgb(240, 240, 240);

        public override Color DetailsOverlayIndicatorBackColor => Color.FromArgb(225, 225, 225);

        public IECPLTextEditorDrawSettings()
        {
            m_InfoActiveForeColor = Color.FromArgb(0, 0, 0);
            m_InfoInactiveForeColor = Color.FromArgb(128, 128, 128);
        }
    }
}
