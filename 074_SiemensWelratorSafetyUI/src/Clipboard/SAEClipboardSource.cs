using System.Windows.Forms;
using Siemens.Automation.CommonServices.ClipboardService;

namespace Siemens.Welrator.Safety.UI.Clipboard
{
    /// <summary>
    /// The clipboard source the safety administration editor's grid rows hand out: like the
    /// editor's adapter broker, it refuses copy, cut and drag of its entries.
    /// </summary>
    internal class SAEClipboardSource : IClipboardSource
    {
        public bool CanCut
        {
            get { return false; }
        }

        public bool CanCopy
        {
            get { return false; }
        }

        public void ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        { }

        public void ProvideCutData(IFormatterCache formatterCache, bool byRef)
        { }

        public DragDropEffects DoBeginDrag(IFormatterCache formatterCache)
        {
            return DragDropEffects.None;
        }
    }
}
