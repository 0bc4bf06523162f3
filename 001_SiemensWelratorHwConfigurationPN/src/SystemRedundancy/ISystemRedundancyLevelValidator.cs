namespace Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy
{
    public interface ISystemRedundancyLevelValidator
    {
    }
}
