namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>The values of a CPU's "AccessControlAtRuntime": whether its user management controls the access at runtime.</summary>
    public enum AccessControlAtRuntime
    {
        Disabled = 0,
        UmcControl = 1
    }
}
