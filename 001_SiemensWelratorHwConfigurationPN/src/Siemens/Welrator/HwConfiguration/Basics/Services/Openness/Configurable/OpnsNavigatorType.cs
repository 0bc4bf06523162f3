namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>
    /// How an openness navigator leads from an object: to several children or back to its parent.
    /// </summary>
    public enum OpnsNavigatorType
    {
        Multiple,
        GetParent
    }
}
