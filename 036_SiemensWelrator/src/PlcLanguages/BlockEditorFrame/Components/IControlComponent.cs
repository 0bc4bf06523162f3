namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>A block editor frame component that shows a control in the editor.</summary>
    public interface IControlComponent : IComponent
    {
    }
}
