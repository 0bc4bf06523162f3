using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Class that stores the functional signatures that represent a specified functional element.
    /// </summary>
    internal class ValidSignatures
    {
        /// <summary>
        /// Gets the valid signature mask for a given functional element.
        /// </summary>
        /// <param name="feType">Functional element type</param>
        /// <returns>Mask</returns>
        public int GetSignatureMaskByType(FunctionalElementType feType)
        {
            // Element types without an entry get mask 0.
            if (s_ValidSignatures.ContainsKey(feType))
            {
                return s_ValidSignatures[feType];
            }
            return 0;
        }

        // init the dictionary with valid attributes
        // the key of the dictionary is the functional element type and the value the binary or valued signature
        private static readonly Dictionary<FunctionalElementType, int> s_ValidSignatures = new Dictionary<FunctionalElementType, int>
                                                                                              {
                                                                                                  {FunctionalElementType.Undefined,                 128}, // ET
                                                                                                  {FunctionalElementType.Runtimegroup,              2064+64}, // ET VIL1
                                                                                                  {FunctionalElementType.FOB,                       30800}, // VIL2-FOB-ID, VIL3 FOB-ReferenceSection, VIL4 FOBProgramExecutionCondition, VIL7 HostRuntimegroup-ID
                                                                                                  {FunctionalElementType.FProgram,                  2064}, // ET
                                                                                                  {FunctionalElementType.GlobalReference,           2576}, // ET ID
                                                                                                  {FunctionalElementType.DedicatedReference,        3584+256}, // ET ID, DT
                                                                                                  {FunctionalElementType.CodeBlock,                 128 + 8 + 2032}, // ET, DT, PIL
                                                                                                  {FunctionalElementType.LibCodeBlock,              8 + 128}, // ET, DT
                                                                                                  {FunctionalElementType.DataBlock,                 36 + 16 + 32 }, // ET, DT, IF
                                                                                                  {FunctionalElementType.InputLocal,                0x10}, // ET
                                                                                                  {FunctionalElementType.InputRef,                  0x10}, // ET
                                                                                                  {FunctionalElementType.DBReadAccess,              0x10 + 0x40}, // ET DT
                                                                                                  {FunctionalElementType.Macro,                     144}, // ET, FCT, DT, IF
                                                                                                  {FunctionalElementType.InvokeLib,                 146}, // ET, CallAttributes, DT, IF, NEg
                                                                                                  {FunctionalElementType.InvokeBlock,               146}, // ET, CallAttributes, DT, IF, Neg
                                                                                                  {FunctionalElementType.InvokeLibCommBlock,        146}, // ET, CallAttributes, DT, IF, NEG
                                                                                                  {FunctionalElementType.DBState,                   16}, // ET
                                                                                                  {FunctionalElementType.Label,                     64+16}, // ET
                                                                                                  {FunctionalElementType.Jump,                      64+16}, // ET, JMP
                                                                                                  {FunctionalElementType.Flow,                      64+16}, // ET, ID
                                                                                                  {FunctionalElementType.ImpactData,                16}, // ET
                                                                                                  {FunctionalElementType.DBStateImpact,             16}, // ET
                                                                                                  {FunctionalElementType.OutputLocal,               16}, // ET
                                                                                                  {FunctionalElementType.OutputRef,                 16}, // ET
                                                                                                  {FunctionalElementType.ReferenceObject,           64+32+16+3}, // ET
                                                                                                  {FunctionalElementType.DBStateReferenceObject,    64+32+16+1}, // ET
                                                                                                  {FunctionalElementType.ProxyObject,               255}, // ET, LRP, GRP
                                                                                                  {FunctionalElementType.TabOperand,                16}, // ET
                                                                                                  {FunctionalElementType.CalledBlock,               146}, // ET, CallAttributes, GRP, NEG
                                                                                                  {FunctionalElementType.SystemBlocks,              2048}, // PIL
                                                                                                  {FunctionalElementType.Neutral,                   8+64+32+8 }, // DT, ET, GRP
                                                                                                  {FunctionalElementType.InvokeSystemBlock,         146}, // ET, CallAttributes, DT, IF, NEG
                                                                                                  {FunctionalElementType.IoWirings,                 2048}, // ET, SID, RTG, FOB, JMP, LAB
                                                                                                  {FunctionalElementType.Group,                     16+2048}, // PIL
                                                                                                  {FunctionalElementType.Operation,                 16+0x800}, // PIL
                                                                                                  {FunctionalElementType.Operator,                  0x800+16}, // PIL
                                                                                                  {FunctionalElementType.Operand,                   0x800+16}
                                                                                              };
    }
}
