namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile
{
    /// <summary>A dimension of an array as the PC system's configuration file needs it.</summary>
    public interface IDimensionProxy
    {
        int LowerBound { get; }

        int UpperBound { get; }
    }
}
