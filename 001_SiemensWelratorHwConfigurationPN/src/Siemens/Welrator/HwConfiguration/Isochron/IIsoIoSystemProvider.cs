namespace Siemens.Welrator.HwConfiguration.Isochron
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Finds the isochronous IO system of a CPU by its process image partitions.</summary>
    public interface IIsoIoSystemProvider
    {
        IIsoIOSystem GetIsoIoSystem(ICoreObject cpu, IList<uint> pipList, int selectedNumber);
    }
}
