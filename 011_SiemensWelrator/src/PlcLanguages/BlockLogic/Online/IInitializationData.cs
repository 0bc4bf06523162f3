namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;

    /// <summary>
    /// Object initializer implementation.
    /// </summary>
    public interface IInitializationData
    {
        /// <summary>
        /// Gets or sets ObjectType of object being initialized by this class.
        /// </summary>
        IObjectTypeInfo ObjectType { get; set; }

        /// <summary>
        /// Gets or sets LibraryInstance of object being initialized by this class.
        /// </summary>
        ICoreObject LibraryInstance { get; set; }

        /// <summary>
        /// Gets TIA create params containing data used to initialize an object being created.
        /// </summary>
        /// <returns>Create params.</returns>
        ICreateParams GetCreateParams();

        /// <summary>
        /// Retrieves the attribute value from the create parameters.
        /// </summary>
        /// <typeparam name="T">Type of attributeValue.</typeparam>
        /// <param name="attributeSet">Type of attribute set that owns the attribute.</param>
        /// <param name="attributeName">Name of the attribute to be changed.</param>
        /// <param name="attributeValue">Value that was assigned or null if there is no attribute with given name.</param>
        /// <returns>True if attribute was found in create params. Otherwise: False.</returns>
        bool GetAttributeValue<T>(Type attributeSet, string attributeName, out T attributeValue);

        /// <summary>
        /// Sets the attribute value to the create parameters.
        /// </summary>
        /// <param name="attributeSet">Type of attribute set that owns the attribute.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">New value of the attribute.</param>
        void SetAttributeValue(Type attributeSet, String attributeName, object attributeValue);

        /// <summary>
        /// Deletes an attribute from the create params.
        /// </summary>
        /// <param name="attributeSet">Type of attribute set that owns the attribute.</param>
        /// <param name="attributeName">Attribute name</param>
        /// <returns>True if attribute has been deleted. Otherwise: False.</returns>
        bool DeleteAttribute( Type attributeSet, String attributeName );

        /// <summary>
        /// Returns the custom initializers.
        /// </summary>
        IEnumerable<ICustomObjectInitializer> CustomInitializers { get; }

        /// <summary>
        /// Adds a custom initializer for TIA specific attribute initialization.
        /// </summary>
        /// <param name="customInitializers">Initializers.</param>
        void AddCustomInitializers(IEnumerable<ICustomObjectInitializer> customInitializers);

        /// <summary>
        /// Applies the data of this initializer to the given coreObject
        /// </summary>
        void ApplyInitializerData(ICoreObject coreObject);
    }
}
