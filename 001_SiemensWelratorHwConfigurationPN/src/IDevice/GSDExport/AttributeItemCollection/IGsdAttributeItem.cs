using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport.AttributeItemCollection
{
    /// <summary>
    /// One token of the attribute string in the export.
    /// </summary>
    internal interface IGsdAttributeItem
    {
        /// <summary>Gets the GSDML token for this attribute.</summary>
        /// <param name="interfaceSubmodule">The PNIO device.</param>
        /// <returns>Return null if no token from the input is available, return the GSDML token otherwise.</returns>
        string GetItem(ICoreObject interfaceSubmodule);

        /// <summary>Gets a value whether the attribute item is needed depending on the submodule.</summary>
        /// <param name="interfaceSubmodule">The PNIO device.</param>
        /// <returns>
        ///   <c>true</c> if [is attribute needed] [the specified PNIO device]; otherwise, <c>false</c>.
        /// </returns>
        bool IsAttributeNeeded(ICoreObject interfaceSubmodule);
    }

    /// <summary>
    /// Collects attribute items and joins the tokens of the needed ones into one string.
    /// </summary>
    internal interface IGsdAttributeItemCollector
    {
        /// <summary>Adds a new attribute item to the collection, e.g. the orderNumber attribute.</summary>
        /// <param name="gsdAttributeItem">The new attribute item.</param>
        void AddAttributeItem(IGsdAttributeItem gsdAttributeItem);

        /// <summary>
        /// Builds the attribute item collection string for the specified head module.
        /// format: Token=Content Token=Content
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        string BuildCollectionString(ICoreObject interfaceSubmodule);
    }
}
