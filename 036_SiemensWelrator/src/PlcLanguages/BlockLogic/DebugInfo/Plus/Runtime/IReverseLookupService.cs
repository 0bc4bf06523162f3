namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// Finds the language element of an operand from its code address (SAC).
    /// </summary>
    public interface IReverseLookupService
    {
        /// <returns>The element, or null when no operand lies at the address.</returns>
        LanguageElement LookupOperand(uint sac, uint length);
    }
}
