// Stands in for the host framework's Siemens.Automation.ObjectFrame.CoreObjectPropertyConstants.
namespace Siemens.Automation.ObjectFrame
{
    /// <summary>Names of the properties every core object has.</summary>
    public static class CoreObjectPropertyConstants
    {
        public const string NAME = "Name";
    }
}
