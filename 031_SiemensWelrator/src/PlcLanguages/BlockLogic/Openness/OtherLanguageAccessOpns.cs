namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The other language an access is imported for, passed as the access import's extra parameter
    /// (which counts accesses only when given an int).
    /// </summary>
    public enum OtherLanguageAccessOpns
    {
        Brivobex
    }
}
