namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the IRTRole attribute.</summary>
    public enum IRTRole
    {
        NONE = 0
    }
}
