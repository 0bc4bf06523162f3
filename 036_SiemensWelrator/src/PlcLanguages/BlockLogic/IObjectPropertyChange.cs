namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes the change of a single property of an object.
    /// </summary>
    /// <typeparam name="T">The type of the changed object.</typeparam>
    public interface IObjectPropertyChange<out T>
    {
        /// <summary>
        /// Gets the changed object.
        /// </summary>
        T ChangedObject { get; }

        /// <summary>
        /// Gets the description of the changed property.
        /// </summary>
        IPropertyDescription ChangedProperty { get; }

        /// <summary>
        /// Gets the value of the property before the change.
        /// </summary>
        object GetOldPropertyValue();
    }
}
