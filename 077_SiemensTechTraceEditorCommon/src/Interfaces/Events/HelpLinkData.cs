namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A link to a page of the online help: its short help file and context id.</summary>
    public class HelpLinkData : LinkData
    {
        public string ShortHelpFileName { get; set; }
        public string ContextId { get; set; }
    }
}
