using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines common methods to support the Opns attributes with information, especially
    /// to read the xml code. In addition you can clone the informative attribute.
    /// </summary>
    public interface IOpnsInformativeAttribute
    {
        /// <summary>
        /// Test if informative is defined.
        /// </summary>
        bool IsInformativeDefined { get; set; }

        /// <summary>
        /// Get/Set informative.
        /// </summary>
        bool IsInformative { get; set; }
    }
}
