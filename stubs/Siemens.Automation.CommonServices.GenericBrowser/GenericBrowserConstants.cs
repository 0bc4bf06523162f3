// Stand-in for the host framework: the names under which the generic browser is loaded.
namespace Siemens.Automation.CommonServices.GenericBrowser
{
    public static class GenericBrowserConstants
    {
        /// <summary>The service id of the generic browser's DLC.</summary>
        public const string ServiceId = "Siemens.Automation.CommonServices.GenericBrowser";
    }
}
