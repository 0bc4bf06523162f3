namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Result of asking who has access to a shared module or submodule.</summary>
    public enum SharedAccessResult
    {
        Unknown = 0,
        NoAccess = 1,
        OutsideOfProject = 2,
        Access = 3
    }
}
