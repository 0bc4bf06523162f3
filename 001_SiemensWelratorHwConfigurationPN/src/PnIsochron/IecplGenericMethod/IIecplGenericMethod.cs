namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.IecplGenericMethod
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Isochron;

    /// <summary>
    /// One generic method of the isochronous configuration service: reads its arguments from the
    /// method data, works on the IO system and puts its result back into the method data.
    /// </summary>
    public interface IIecplGenericMethod
    {
        void Execute(IIsoIOSystem ioSystem, IMethodData methodData);
    }
}
