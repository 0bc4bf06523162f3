namespace Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy
{
    using System;

    /// <summary>
    /// Watches the inputs of the system-redundancy calculation of a decentral interface and tells
    /// the business logic, then the property adapters, when they changed.
    /// </summary>
    public interface ICalculationInputObserver
    {
        event EventHandler InputChangedBLEvent;

        event EventHandler InputChangedPAEvent;
    }
}
