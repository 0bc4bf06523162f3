namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject
{
    /// <summary>A direct data exchange between two devices as the cleaner of obsolete DX objects sees it.</summary>
    internal interface IDirectDataExchangeDomainObject
    {
        void Delete();
    }
}
