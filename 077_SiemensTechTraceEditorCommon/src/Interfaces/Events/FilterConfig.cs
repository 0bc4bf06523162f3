namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A node of the event filter tree: its path, whether it groups others, its icon and description.</summary>
    public class FilterConfig
    {
        public FilterConfig(string path, bool isGroup, FilterIcon filterIcon, string description)
        {
            Path = path;
            IsGroup = isGroup;
            FilterIcon = filterIcon;
            Description = description;
        }

        public string Path { get; }
        public bool IsGroup { get; }
        public FilterIcon FilterIcon { get; }
        public string Description { get; }
    }
}
