namespace Siemens.Welrator.Lang.Model
{
    /// <summary>
    /// Language level versions of a PLC's engineering system, as the instruction compilers compare them with
    /// the PLC's version (the other type instructions compare with the number itself).
    /// </summary>
    public static class LanguageLevelVersion
    {
        public const int STEP7_V16 = 14;
    }
}
