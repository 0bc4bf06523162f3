namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// PinNumber is a string, so compare it as a string and do not parse it.
    /// </summary>
    public interface IFLDInternalPinInfo
    {
        /// <summary>
        /// Gets the name of the pin as defined in the part library.
        /// </summary>
        string PinName { get; }

        /// <summary>
        /// Gets the number of the pin as defined in the part library.
        /// </summary>
        string PinNumber { get; }
    }
}
