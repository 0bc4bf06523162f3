namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>
    /// A component of the block editor frame that is a service (created by ComponentCreator from an
    /// IComponentFactory of services, e.g. SectionLogicAdapterBase).
    /// </summary>
    public interface IServiceComponent : IComponent
    {
    }
}
