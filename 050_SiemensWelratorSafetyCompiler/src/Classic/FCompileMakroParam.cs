using Siemens.Welrator;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Special parameters within a sequence.
    /// This parameters are not defined in the ppm-sequence, they are for
    /// special treatments iun the macroProcessor
    /// </summary>
    public enum FCompileMakroParam
    {

        /// <summary>
        /// Not initializeb
        /// </summary>
        Unknown,
        /// <summary>
        /// A constant 
        /// </summary>
        ConstantParam,        
        /// <summary>
        /// A operand within a macro. ( Function/instanzed function block)
        /// </summary>
        Operand,
        /// <summary>
        /// input parameter address
        /// </summary>
        ParamIn,
        /// <summary>
        /// output parameter address
        /// </summary>
        ParamOut,
        /// <summary>
        /// temporary parameter variablen
        /// </summary>
        ParamTemp,
        /// <summary>
        /// Vke (Debugger ist present) 
        /// </summary>
        Vke, 
        /// <summary>
        /// xTempControl of a specific tracerSafel value
        /// </summary>
        Tracer,
        /// <summary>
        /// xTempControl of a specific tracerSafe correction value
        /// </summary>
        TracerCorr, 
        /// <summary>
        /// FlagOV until next "Merge" Instruction has ocured
        /// </summary>
        FlagOV, 
        /// <summary>
        /// FlagOS until next "Merge" Instruction has ocured
        /// </summary>
        FlagOS, 
        /// <summary>
        /// PLZ
        /// </summary>
        Plz,
        /// <summary>
        /// IDB for the instance datarecord 
        /// </summary>
        Idb,
        /// <summary>
        /// A label within the sequence 
        /// </summary>
        Label,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NotUsed = 14,
    }
}
