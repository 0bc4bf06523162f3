namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// Network language; Undetermined is the default.
    /// </summary>
    public enum NetworkLanguageType
    {
        Undetermined,
        LAD,
        FBD,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        FUP = 3,
        KOP = 4,
        Nw1 = 5,
        Nw2 = 6,
        Undefined = 7,
    }
}
