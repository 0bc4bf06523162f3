using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Execution;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A PropertyAdapterDictionary counts the PropertyAdapter which handles one CoreObject instance. 
    /// (Special case: A StructElement child is wired to the parent StructElement instance! This was done due to Type Initialization of System.Type!)
    /// It contains an extra list of PropertyAdapterExtends to handle the firing of events in both directions with the PropertyAdapter, the DRE and the Controls.
    /// External calls of the Editors shall only be processed in exception cases! (Errorhandling and State checking) 
    /// </summary>
    internal sealed class PropertyAdapterDictionaryMethodBlock : PropertyAdapterDictionaryPlusCodeBlock
    {
        /// <summary>
        /// Initializes a new instance of the PropertyAdapterDictionaryMethodBlock class.
        /// Make sure the owner is a library opened in editor mode, i.e. not read-only.
        /// </summary>
        /// <param name="methodBlock">Coreobject instance corresponding to methodBlock.</param>
        public PropertyAdapterDictionaryMethodBlock(IMethodBlock methodBlock) :
            base(methodBlock)
        {
        }

        /// <summary>
        /// Returns the property adapter from the given attribute path.
        /// </summary>
        /// <param name="attribute">The attribute path from which the adapter is obtained.</param>
        /// <returns>The adapter corresponding to the given attribute path, null if not defined.</returns>
        internal override IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            IPropertyAdapter adapter;
            // Cached adapters short-circuit both the method-specific cases and the base lookup.
            if (Dictionary.TryGetValue(attribute, out adapter))
            {
                return adapter;
            }
            // Only the two OOP attributes are handled here; each adapter is cached and gets its
            // read-only state before it is returned. All other names go to the code-block base,
            // which does its own caching.
            switch (attribute)
            {
                case "PlcLanguages.OOP.BelongsToClass":
                    // The "as" cast gives null when the core object is not IBrowsable, and the
                    // adapter is built with that null.
                    adapter = new PropertyAdapterOOPBelongsToClass(attribute, BlockBL.CoreObject as IBrowsable);
                    Dictionary.Add(attribute, adapter);
                    UpdateReadOnlyState(adapter);
                    break;
                case "PlcLanguages.BlockInterfaceService.Type":
                    adapter = new PropertyAdapterOOPMethodBlockInterfaceType(
                        attribute,
                        BlockBL.CoreObject as IBrowsable
                    );
                    Dictionary.Add(attribute, adapter);
                    UpdateReadOnlyState(adapter);
                    break;
                default:
                    return base.GetOrCreatePropertyAdapter(attribute);
            }
            return adapter;
        }
    }
}
