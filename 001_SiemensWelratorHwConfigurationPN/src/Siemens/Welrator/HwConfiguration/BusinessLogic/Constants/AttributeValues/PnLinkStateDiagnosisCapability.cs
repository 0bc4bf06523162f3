namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Link State Diagnosis Capability attribute of a port: whether the port can report its link state.</summary>
    public enum PnLinkStateDiagnosisCapability
    {
        NotSupported = 0
    }
}
