// Stands in for the host framework's Siemens.Automation.SearchReplace.BL class BrowsableTypeDescription.
namespace Siemens.Automation.SearchReplace.BL
{
    public class BrowsableTypeDescription
    {
        public BrowsableTypeDescription()
        {
        }

        /// <summary>A type the global search browses: its full name (with subtype), and whether it is browsed.</summary>
        public BrowsableTypeDescription(string typeName, bool isBrowsable)
        {
            TypeName = typeName;
            IsBrowsable = isBrowsable;
        }

        public string TypeName { get; }

        public bool IsBrowsable { get; }
    }
}
