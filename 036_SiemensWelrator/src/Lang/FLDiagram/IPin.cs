using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram
{
    /// <summary>
    /// Encapsulates functionality for FLD Pin
    /// 
    /// </summary>
    public interface IPin
    {
        /// <summary>
        /// PinNumber is 0 for pins that are not parameter pins.
        /// </summary>
        PinNames PinName { get; }
        /// <summary>
        /// Flag which indicates if the pin is numbered
        /// </summary>
        bool IsNumbered { get; }
        /// <summary>
        /// > 0 if pin is parameter pin
        /// </summary>
        int PinNumber { get; }
        /// <summary>
        /// Direction and operand type of the pin as used for connection checks.
        /// </summary>
        PinDirection Direction { get; }
        TypeClass OperandType { get; }
    }
}
