/*
 * Receives Windows Forms help requests through their HelpEventArgs.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IContextHelpSupporter
    {
        void RequestHelp(HelpEventArgs helpeventargs);
    }
}
