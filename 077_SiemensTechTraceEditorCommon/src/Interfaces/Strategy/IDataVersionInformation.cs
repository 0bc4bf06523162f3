namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The data versions of a device logic: the one it writes, the highest it reads and the one it found.</summary>
    public interface IDataVersionInformation
    {
        System.Version CurrentVersion { get; }
        System.Version HighestSupportedVersion { get; }
        System.Version FoundDataVersion { get; }
    }
}
