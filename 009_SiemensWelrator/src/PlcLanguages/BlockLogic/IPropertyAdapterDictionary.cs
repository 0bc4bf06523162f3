using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Represents a container for plc content that can be managed by the framework.
    /// Also encapsulates BlockPlcContent so <see cref="IPropertyContainerExtender"/> can be passed to the framework.
    /// </summary>
    internal interface IPropertyAdapterDictionary : IIecplPropertyContainer, IPropertyContainer
    {
        /// <summary>
        /// Fires a PropertyChanged event for every attribute adapter managed by this dictionary.
        /// </summary>
        void FireAllPropertyChangedEvent ();

        /// <summary>
        /// Fires a PropertyChanged event for an attribute adapter managed by this dictionary.
        /// </summary>
        void FirePropertyChangedEvent ( string attributeSetName, string attributeName );

        /// <summary>
        /// Adds an attribute adapter to this dictionary.
        /// </summary>
        void AddAdapter ( string attributeName, IPropertyAdapter adapter );
        /// <summary>
        /// Removes an attribute adapter from this dictionary.
        /// </summary>
        void RemoveAdapter ( string attributeName );
        /// <summary>
        /// Removes all attribute adapters from this dictionary.
        /// </summary>
        void Clear ();
        /// <summary>
        /// Update all Readonly-State.
        /// </summary>
        void UpdateReadOnlyStates ( );
        /// <summary>
        /// Returns an attribute adapter for the given attribute name if contained in the dictionary.
        /// </summary>
        /// <param name="attributeName">Attribute name.</param>
        /// <returns>The attribute adapter or null.</returns>
        IPropertyAdapter TryGetAdapter ( string attributeName );
    }
}
