namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of the F-program settings object (FailsafeProgramSettings): the settings kept beside its
    /// declared attributes, e.g. SerialNumbers_0/_1, ConsistentUploadEnabled, VariableCommunicationEnabled.
    /// </summary>
    public interface IFailsafeProgramSettingsExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
