namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// Abstraction of <see cref="Siemens.Automation.ObjectFrame.ICoreObject"/> for the CheckAndRepairExternalTypeInstances class
    /// in order to enable UnitTests.
    /// </summary>
    internal interface ICheckRepairExternalTypeInstancesServiceProvider
    {
        /// <summary>
        /// Gets an instance of the IInterfaceObjectWrapper.
        /// </summary>
        CheckAndRepair.Common.IInterfaceObjectWrapper InterfaceObjectWrapper { get; }

        /// <summary>
        /// Gets an instance of the ICoreObjectExtensionWrapper.
        /// </summary>
        ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        /// <summary>
        /// Checks if the core object has the same root part
        /// as the given iec object.
        /// </summary>
        bool IsSameBlock(Siemens.Automation.ObjectFrame.ICoreObject rootPart, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject);
    }
}
