namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>The filter tree of a record's events: its roots, and the paths and nodes under them.</summary>
    public interface IEventFilters
    {
        string StatusFilterRoot { get; }
        string EventFilterRoot { get; }
        string ObjectFilterRoot { get; }
        string ReferenceFilterRoot { get; }
        string CreateFilterPath(string parentPath, string name);
        void CreateFilters(System.Collections.Generic.IEnumerable<FilterConfig> filterConfigs);
        void ClearFilters();
    }
}
