namespace Siemens.Welrator.HwConfiguration.CommonInterface.Isochron
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Lists the IO systems of a CPU for the isochronous mode.</summary>
    public interface IIOSystemProvider
    {
        IEnumerable<IIoSystem> GetIOSystems(ICoreObject cpu);
    }
}
