namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule._Interfaces
{
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>
    /// The type editor that picks the remote module of a transfer module: it offers the modules below the root collection
    /// (the devices of the controller), those not connected only when asked, for the interface submodule given.
    /// </summary>
    internal interface ITransferModuleSelectionTypeEditor
    {
        /// <summary>The interface submodule whose transfer module's partner is picked.</summary>
        IConfigBase Submodule { get; set; }

        void SetRootCollection(BrowsableCollection rootCollection, bool disconnectedDevicesSelectable);
    }
}
