namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>An online logic that can be detached from its device and attached again.</summary>
    public interface ITraceDeviceOnlineLogicDetachable
    {
        void Attach();
        void Detach();
    }
}
