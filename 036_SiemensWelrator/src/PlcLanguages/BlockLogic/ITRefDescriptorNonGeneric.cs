namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Collects TRef descriptions; adding one gives the descriptor itself back, so calls can be chained.
    /// </summary>
    public interface ITRefDescriptor : ITRefDescriptor<ITRefDescriptor, ITRefDescriptor>
    {
    }
}
