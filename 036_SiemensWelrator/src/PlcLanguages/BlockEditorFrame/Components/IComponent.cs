namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>
    /// A component of the block editor frame, as ComponentCreator creates them from their descriptions (the
    /// editor's services and controls, e.g. SectionLogicAdapterBase); what IComponentFactory makes.
    /// </summary>
    public interface IComponent
    {
    }
}
