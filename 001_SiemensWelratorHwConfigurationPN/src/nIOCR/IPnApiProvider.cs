namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnApiProvider
{
    /// <summary>The API numbers of PROFINET submodules (a DLC of the working context).</summary>
    internal interface IPnApiProvider
    {
    }
}
