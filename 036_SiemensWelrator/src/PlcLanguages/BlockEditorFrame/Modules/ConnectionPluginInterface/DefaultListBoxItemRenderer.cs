namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Modules.ConnectionPluginInterface
{
    /// <summary>
    /// The default list box item renderer of the PLC languages (named by BreakpointControl).
    /// </summary>
    public class DefaultListBoxItemRenderer
    {
    }
}
