namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Connector Type attribute.</summary>
    public enum PnConnectorType
    {
        ioCtrl = 0,
        ioDevice = 1
    }
}
