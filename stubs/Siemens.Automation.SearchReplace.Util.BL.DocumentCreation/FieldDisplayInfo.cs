// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class FieldDisplayInfo:
// how the global search shows a hit in a field (its display name and icon).
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using Siemens.Automation.Basics;

    public class FieldDisplayInfo
    {
        public FieldDisplayInfo(MultilingualText displayName, ImageResource icon)
        {
            DisplayName = displayName;
            Icon = icon;
        }

        public MultilingualText DisplayName { get; }

        public ImageResource Icon { get; }
    }
}
