namespace Siemens.Welrator.Lang.Core
{
    /// <summary>
    /// How the framework keeps the instances of a DLC service (see <see cref="DlcImplementsAttribute"/>).
    /// </summary>
    public enum InstanceModel
    {
        ServiceNotPooled,
    }
}
