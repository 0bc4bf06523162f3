namespace Siemens.Welrator.HwConfiguration.Basics.Structs
{
        public enum PnIsoDataModel
    {
        InterfaceProcessing,
        Model1,
        Model2,
        Model3,
        Sidl
    }
}
