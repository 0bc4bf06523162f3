namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for controlling accessibility of boolean properties with 'readonly' attribute
    /// </summary>
    public interface IIecplPropertyAdapter
    {
        /// <summary>
        /// Turns the read-only state of the adapted boolean properties on or off.
        /// </summary>
        void SetReadOnly(bool readOnly);
    }
}
