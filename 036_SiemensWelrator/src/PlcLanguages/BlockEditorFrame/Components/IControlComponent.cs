namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>
    /// A component of the block editor frame that is a control (created by ComponentCreator from an
    /// IComponentFactory of controls).
    /// </summary>
    public interface IControlComponent : IComponent
    {
    }
}
