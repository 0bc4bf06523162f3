using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface provides functions to set and get interesting wire connection information.
    /// </summary>
    interface IWireTypeConnectionAttribute
    {    
        /// <summary>
        /// Get/Set instance pin name (Type==WireTypeParameterName).
        /// </summary>
        string PinName { get; set; }

        /// <summary>
        /// Test if pin name is defined.
        /// </summary>
        bool IsPinNameDefined { get; set; }

        /// <summary>
        /// Get/Set instance parameter count (Type==WireTypeInstance).
        /// (real enable para count +1(because of ENO) +
        ///  formal in/out + out/input  + in/out + out)  
        /// </summary>
        int ParaNum { get; set; }

        /// <summary>
        /// Test if parameter count is defined.
        /// </summary>
        bool IsParaNumDefined { get; set; }
    }
}
