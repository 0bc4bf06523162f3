namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.IfrHash
{
    /// <summary>
    /// Calculates the hashes of the interface descriptions (IFR) of the loadables; the loadable builders are handed one.
    /// </summary>
    public class IfrHashCalculator
    {
    }
}
