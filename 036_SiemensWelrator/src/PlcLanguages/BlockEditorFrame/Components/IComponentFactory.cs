using System.ComponentModel;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components
{
    /// <summary>
    /// Defines a factory interface to create components.
    /// </summary>
    /// <typeparam name="TComponent">type of component</typeparam>
    public interface IComponentFactory<TComponent>
        where TComponent : IComponent
    {
        /// <summary>
        /// Creates a new component.
        /// </summary>
        TComponent CreateComponent();
    }
}
