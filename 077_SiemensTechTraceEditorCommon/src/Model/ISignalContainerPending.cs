namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>Marks a signal container whose data is not loaded yet.</summary>
    public interface ISignalContainerPending
    {
    }
}
