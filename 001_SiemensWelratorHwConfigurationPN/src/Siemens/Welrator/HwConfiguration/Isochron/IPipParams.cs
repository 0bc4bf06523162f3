namespace Siemens.Welrator.HwConfiguration.Isochron
{
    using System.Collections.Generic;

    /// <summary>
    /// Sizes and counts of the process image partitions (PIP) of one IO device, keyed by the
    /// partition number, for inputs and outputs.
    /// </summary>
    public interface IPipParams
    {
        IDictionary<int, long> SizePIPInput { get; }

        IDictionary<int, long> SizePIPOutput { get; }

        IDictionary<int, int> CountPIPInput { get; }

        IDictionary<int, int> CountPIPOutput { get; }
    }
}
