namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Developer bits the printing reads as developer settings (cast to DevelopmentSettings). TranslationTest takes a
    /// value none of the DevelopmentSettings has, so it is active only where a developer setting store sets it.
    /// </summary>
    internal enum FailsafeBit : long
    {
        TranslationTest = 19195631599,
    }
}
