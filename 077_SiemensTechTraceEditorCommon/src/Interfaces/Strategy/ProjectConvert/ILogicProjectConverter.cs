namespace Siemens.TechTrace.Editor.Interfaces.Strategy.ProjectConvert
{
    /// <summary>A device logic whose data is converted when a project of an older version is upgraded.</summary>
    public interface ILogicProjectConverter
    {
    }
}
