using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for accessing expando attributes of a block.
    /// </summary>
    [PublicUse]
    public interface IExpandoAttributeAccess
    {
        /// <summary>
        /// Determines whether the block has the given expando attribute.
        /// </summary>
        /// <param name="expandoAttribute">The expando attribute name.</param>
        /// <returns>True if the attribute exists, false otherwise.</returns>
        bool HasExpandoBlockAttribute(string expandoAttribute);

        /// <summary>
        /// Gets the value of the given expando attribute.
        /// </summary>
        /// <param name="expandoAttribute">The expando attribute name.</param>
        /// <returns>The attribute value.</returns>
        object GetExpandoBlockAttribute(string expandoAttribute);

        /// <summary>
        /// Sets the value of the given expando attribute.
        /// </summary>
        /// <param name="expandoAttribute">The expando attribute name.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>True if the value was set, false otherwise.</returns>
        bool SetExpandoBlockAttribute(string expandoAttribute, object newValue);

        /// <summary>
        /// Removes the given expando attribute.
        /// </summary>
        /// <param name="expandoAttribute">The expando attribute name.</param>
        void RemoveExpandoBlockAttribute(string expandoAttribute);

        /// <summary>
        /// Sets the raw data of the given expando attribute.
        /// </summary>
        /// <param name="expandoAttribute">The expando attribute name.</param>
        /// <param name="newValue">The new value.</param>
        void SetExpandoDataRaw(string expandoAttribute, object newValue);

        /// <summary>
        /// Gets the raw data of the given expando attribute.
        /// </summary>
        /// <typeparam name="T">The value type.</typeparam>
        /// <param name="expandoAttribute">The expando attribute name.</param>
        /// <param name="defaultValue">The value returned if the attribute is not set.</param>
        /// <returns>The attribute value.</returns>
        T GetExpandoDataRaw<T>(string expandoAttribute, T defaultValue = default(T));
    }
}
