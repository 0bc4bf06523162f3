namespace Siemens.Welrator.Hwcn.Resources
{
    /// <summary>Names of constants of the hardware configuration (types of terminal blocks ...).</summary>
    public static class Constants
    {
        public const string TB45 = "TB45";
    }
}
