namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>The values of a CPU's "UmcConnectionState": whether it is connected to the user management server.</summary>
    public enum ConnectionState : uint
    {
        Disconnected = 0,
        Connected = 1
    }
}
