namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>Connects one decentral interface to an IO system.</summary>
    public interface IConnectInterfaceToIoSystemCommandItem : IBaseCommandItem
    {
    }
}
