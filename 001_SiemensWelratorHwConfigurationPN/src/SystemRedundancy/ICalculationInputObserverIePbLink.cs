namespace Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy
{
    using System;

    /// <summary>The calculation input observer of an IE/PB link, which also watches the DP slaves behind the link.</summary>
    public interface ICalculationInputObserverIePbLink : ICalculationInputObserver
    {
        event EventHandler InputChangedDPSlaveBLEvent;

        event EventHandler InputChangedDPSlavePAEvent;
    }
}
