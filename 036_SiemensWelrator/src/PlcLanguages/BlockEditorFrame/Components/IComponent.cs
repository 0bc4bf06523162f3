namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>
    /// A component of the block editor frame, created by the component manager from its description
    /// (at startup or on demand) through a component factory.
    /// </summary>
    public interface IComponent
    {
    }
}
