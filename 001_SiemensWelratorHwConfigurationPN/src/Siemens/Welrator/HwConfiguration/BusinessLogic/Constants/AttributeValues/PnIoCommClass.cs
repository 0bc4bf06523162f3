namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Io Comm Class attribute.</summary>
    public enum PnIoCommClass
    {
        IRT = 0,
        IRTflex = 1
    }
}
