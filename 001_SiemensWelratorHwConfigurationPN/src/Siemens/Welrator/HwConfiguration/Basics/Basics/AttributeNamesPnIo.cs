namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Names of attributes of PROFINET IO submodules and head modules the SDB strategies read.</summary>
    public static class AttributeNamesPnIo
    {
        public const string IoType = "IoType";

        public const string PnInputAddressAsDiagAddress = "PnInputAddressAsDiagAddress";
    }
}
