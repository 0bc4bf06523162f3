using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Controller for the DX device dialog. RegisterForAttributeChange links an attribute name to
    /// an adapter, so the adapter refreshes after the object runs an action that changes that
    /// attribute. HandleObjectChangedEvent switches object-changed handling on or off, which allows
    /// changes to be made without triggering that handling.
    /// </summary>
    public interface IPnDxDialogController
    {
     /// <summary>
        /// Gets or sets a value indicating whether [handle object changed event].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [handle object changed event]; otherwise, <c>false</c>.
        /// </value>
        bool HandleObjectChangedEvent { get; set; }

/// <summary>
        /// Fills the property container.
        /// </summary>
        /// <param name="configPropertyContainer">The config property container.</param>
        void FillPropertyContainer(ConfigPropertyContainer configPropertyContainer);

        /// <summary>
        /// Registers for attribute change. If this is done, all Registered PropertyAdapters
        /// which are part of the DxDevice-IO-Communication will Refresh there values from
        /// the C object (Attribute-Handler) after the C Object has executed a given action.
        /// </summary>
        /// <param name="attributeName">Name of the changed Attribute</param>
        /// <param name="adapter">The adapter which should be refreshed.</param>
        void RegisterForAttributeChange(string attributeName, IIOPropertyAdapter adapter);
    }
}
