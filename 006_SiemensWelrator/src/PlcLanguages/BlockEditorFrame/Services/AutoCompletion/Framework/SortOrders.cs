using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The sort orders of the offered objects, by the attribute they sort on.
    /// </summary>
    internal static class SortOrders
    {
        public static class Name
        {
            public static SortOrder Ascending => new SortOrder(AttributeSets.CoreAttributes.NameAttribute, SortDirection.Ascending);
        }

        public static class LogicalAddress
        {
            public static SortOrder Ascending => new SortOrder(AttributeSets.TagAddress.LogicalAddressAttribute, SortDirection.Ascending);
        }
    }
}
