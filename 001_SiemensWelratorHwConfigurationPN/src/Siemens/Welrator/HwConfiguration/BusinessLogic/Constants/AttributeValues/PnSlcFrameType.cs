namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Slc Frame Type attribute.</summary>
    public enum PnSlcFrameType
    {
        Cyclic = 0
    }
}
