using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>The debug elements shown in detail for the visible line.</summary>
    public delegate List<ITEDebugElement> GetDebugDetailNodes(int visibleLineNumber);
}
