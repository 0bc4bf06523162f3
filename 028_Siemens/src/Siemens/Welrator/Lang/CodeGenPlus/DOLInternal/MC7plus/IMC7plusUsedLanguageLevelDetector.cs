namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus
{
    /// <summary>
    /// Takes the instructions of a block and tells the highest language level they use.
    /// </summary>
    public interface IMC7plusUsedLanguageLevelDetector : IMC7plusExchange2
    {
        int HighestLanguageLevel { get; }
    }
}
