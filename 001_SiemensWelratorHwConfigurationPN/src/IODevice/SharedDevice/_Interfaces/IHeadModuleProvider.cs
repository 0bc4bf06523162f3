namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>Finds the head module of a shared device.</summary>
    internal interface IHeadModuleProvider
    {
        IConfigObject GetHeadModule(IConfigBase device);
    }
}
