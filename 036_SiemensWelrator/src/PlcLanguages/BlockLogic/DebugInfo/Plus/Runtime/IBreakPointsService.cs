namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// Maps the breakable elements of a block to their code addresses (SAC) and back.
    /// </summary>
    public interface IBreakPointsService
    {
        /// <returns>The element, or null when the address is no breakpoint location.</returns>
        LanguageElement GetBreakableElementForSac(long sac);

        /// <returns>The address, or a negative value when the element is not breakable.</returns>
        long GetSacForBreakableElement(LanguageElement element);
    }
}
