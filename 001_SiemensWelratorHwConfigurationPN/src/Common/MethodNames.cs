namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The names of the multicast methods the PROFINET functions' ACFs register.</summary>
    internal static class MethodNames
    {
        /// <summary>Gives the properties an object offers the common command interface.</summary>
        public const string GetPropertiesForCommonCommandInterface = "GetPropertiesForCommonCommandInterface";
    }
}
