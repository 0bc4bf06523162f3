namespace Siemens.Welrator.Hwcn.Resources
{
    /// <summary>Names of generic methods of the hardware objects.</summary>
    public static class Methods
    {
        public const string ExchangeModule = "ExchangeModule";
    }
}
