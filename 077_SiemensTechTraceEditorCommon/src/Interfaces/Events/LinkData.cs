namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>Where a link property leads: a project object or a help page.</summary>
    public abstract class LinkData
    {
    }
}
