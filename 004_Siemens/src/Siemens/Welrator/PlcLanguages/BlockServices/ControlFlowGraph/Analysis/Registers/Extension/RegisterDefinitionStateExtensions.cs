/*
 * Converts register definition states and single registers into Mc7RegisterSet flag values. The
 * general overload walks every register in RegisterDefinitionState.Registers. For each one, it
 * looks up the register's DefinitionState and uses the matching flag argument to decide whether
 * that register's bit is in the result. The parameterless overload keeps only Defined registers.
 * The per-register mapping throws for any Register value it has no case for, so such a value
 * aborts the whole conversion.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Extension
{
    internal static class RegisterDefinitionStateExtensions
    {
        /// <summary>
        /// Starts from Empty and sets or clears one bit per listed register. For example, with
        /// Accu1 Defined, Accu2 Ambiguous and setIfDefined and setIfAmbigious both true, the result
        /// holds ACCU1 and ACCU2.
        /// </summary>
        public static Mc7RegisterSet ToMc7RegisterSet(this RegisterDefinitionState registerDefinitionState, bool setIfDefined, bool setIfUndefined, bool setIfAmbigious, bool setIfUnknown)
        {
            var registerSet = Mc7RegisterSet.Empty;

            foreach (var register in RegisterDefinitionState.Registers)
            {
                bool isRegisterSet;
                var definition = registerDefinitionState[register];
                switch (definition)
                {
                    case DefinitionState.Defined:
                        isRegisterSet = setIfDefined;
                        break;
                    case DefinitionState.Undefined:
                        isRegisterSet = setIfUndefined;
                        break;
                    case DefinitionState.Ambiguous:
                        isRegisterSet = setIfAmbigious;
                        break;
                    case DefinitionState.Unknown:
                        isRegisterSet = setIfUnknown;
                        break;
                    // A DefinitionState outside the four named values always leaves the register
                    // out.
                    default:
                        isRegisterSet = false;
                        break;
                }

                if (isRegisterSet)
                    registerSet = registerSet | register.ToMc7RegisterSet();
                else
                    registerSet = registerSet & ~register.ToMc7RegisterSet();
            }

            return registerSet;
        }

        /// <summary>
        /// Example: with only AR1 and RLO Defined, the result is AR1 | RLO, whatever state the
        /// other registers have.
        /// </summary>
        public static Mc7RegisterSet ToMc7RegisterSet(this RegisterDefinitionState registerDefinitionState)
        {
            return registerDefinitionState.ToMc7RegisterSet(setIfDefined: true, setIfUndefined: false, setIfAmbigious: false, setIfUnknown: false);
        }

        /// <summary>
        /// Maps each Register to its single Mc7RegisterSet flag, one to one.
        /// </summary>
        public static Mc7RegisterSet ToMc7RegisterSet(this Register register)
        {
            switch (register)
            {
                case Register.Accu1:
                    return Mc7RegisterSet.ACCU1;

                case Register.Accu2:
                    return Mc7RegisterSet.ACCU2;

                case Register.Accu3:
                    return Mc7RegisterSet.ACCU3;

                case Register.Accu4:
                    return Mc7RegisterSet.ACCU4;

                case Register.AR1:
                    return Mc7RegisterSet.AR1;

                case Register.AR2:
                    return Mc7RegisterSet.AR2;

                case Register.DB:
                    return Mc7RegisterSet.DB;

                case Register.DI:
                    return Mc7RegisterSet.DI;

                case Register.A0:
                    return Mc7RegisterSet.A0;

                case Register.A1:
                    return Mc7RegisterSet.A1;

                case Register.OS:
                    return Mc7RegisterSet.OS;

                case Register.OV:
                    return Mc7RegisterSet.OV;

                case Register.RLO:
                    return Mc7RegisterSet.RLO;

                default:
                    throw new ArgumentException(string.Format("The register '{0}' can not be matched to a {1} enum value", register.ToString(), typeof(Mc7RegisterSet).FullName), "register");
            }
        }
    }
}
