namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>A block editor frame component that offers a service to the editor (no control of its own).</summary>
    public interface IServiceComponent : IComponent
    {
    }
}
