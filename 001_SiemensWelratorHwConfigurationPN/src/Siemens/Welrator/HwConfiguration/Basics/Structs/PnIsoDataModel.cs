namespace Siemens.Welrator.HwConfiguration.Basics.Structs
{
        public enum PnIsoDataModel
    {
        InterfaceProcessing,
        Model1,
        Model2,
        Model3,
        Sidl,
        /// <summary>The isochronous data are kept per subslot (e.g. by the transfer areas of a PN/PN coupler).</summary>
        IsochronousSubslot
    }
}
