namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// Network language; Undetermined is the default.
    /// </summary>
    public enum NetworkLanguageType
    {
        Undetermined,
        LAD,
        FBD
    }
}
