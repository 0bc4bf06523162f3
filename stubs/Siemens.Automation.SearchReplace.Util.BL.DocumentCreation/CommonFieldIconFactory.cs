// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class
// CommonFieldIconFactory: the icons the global search shows beside hits in its common fields.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using Siemens.Automation.Basics;

    public static class CommonFieldIconFactory
    {
        public static ImageResource CreateForNameField()
        {
            return new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", "ICO_PE_Name");
        }
    }
}
