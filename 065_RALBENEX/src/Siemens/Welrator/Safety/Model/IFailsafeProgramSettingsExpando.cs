namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of the F-program settings: named values kept beside the FailsafeProgramSettings set
    /// (consistent upload, variable communication, driver IDB naming, compile workflow add-in, password changed).
    /// </summary>
    public interface IFailsafeProgramSettingsExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
