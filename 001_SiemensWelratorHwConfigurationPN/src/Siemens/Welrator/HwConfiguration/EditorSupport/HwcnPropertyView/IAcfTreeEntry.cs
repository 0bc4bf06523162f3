namespace Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView
{
    /// <summary>An entry of the property view's navigation tree whose page content is requested: its id and the id of the client section.</summary>
    public interface IAcfTreeEntry : ITreeEntry
    {
        new string Id { get; }

        string ClientId { get; }

        /// <summary>The name of the property page (PVC section) the entry shows.</summary>
        string LinkedPropertyPageName { get; }
    }
}
