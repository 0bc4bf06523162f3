namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Data set (record) numbers, and the subslot number of a dummy subslot, that the SDB strategies write.</summary>
    public enum DSNumbers
    {
        /// <summary>The subslot a module without submodules gets in the AR configuration (one, with no data).</summary>
        DummySubslotNumber = 1,

        /// <summary>The PDIRData record: the isochronous real-time data of an interface.</summary>
        IRData = 0x802C
    }
}
