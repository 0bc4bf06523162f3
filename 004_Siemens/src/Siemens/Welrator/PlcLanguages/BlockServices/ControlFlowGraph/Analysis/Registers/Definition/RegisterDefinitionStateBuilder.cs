/*
 * Packs the definition state of 13 registers into one int, two bits per register, and turns it
 * into a RegisterDefinitionState on Build. The register's enum value is used as its bit shift, so
 * each register owns the two bits starting at that position. Builders can start empty, from a raw
 * packed value, from one state for all registers, from an existing state, or from an MC7 register
 * flag set, and Set calls can be chained before Build.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
   internal class RegisterDefinitionStateBuilder
   {
      /// <summary>
      /// Two-bit mask: only the low two bits of a DefinitionState value are stored per register.
      /// </summary>
      private const int REGISTER_MASK = 3;
      private int m_RegisterStates;

      /// <summary>
      /// Zero leaves every register field at bit pattern 00.
      /// </summary>
      public RegisterDefinitionStateBuilder()
      : this(0)
      {
      }

      /// <summary>
      /// The value is taken as an already packed field set without checks.
      /// </summary>
      public RegisterDefinitionStateBuilder(int initialState)
      {
         m_RegisterStates = initialState;
      }

      /// <summary>
      /// ORs the same state into every register's field, starting from zero.
      /// </summary>
      public RegisterDefinitionStateBuilder(DefinitionState allRegistersState)
      : this(GetAllRegistersWithState(allRegistersState))
      {
      }

      /// <summary>
      /// The packed field starts at zero, and each of the 13 registers is copied one by one through
      /// the state's indexer.
      /// </summary>
      public RegisterDefinitionStateBuilder(RegisterDefinitionState definitionState)
      {
         Set(Register.Accu1, definitionState[Register.Accu1]);
         Set(Register.Accu2, definitionState[Register.Accu2]);
         Set(Register.Accu3, definitionState[Register.Accu3]);
         Set(Register.Accu4, definitionState[Register.Accu4]);
         Set(Register.AR1, definitionState[Register.AR1]);
         Set(Register.AR2, definitionState[Register.AR2]);
         Set(Register.DB, definitionState[Register.DB]);
         Set(Register.DI, definitionState[Register.DI]);
         Set(Register.A0, definitionState[Register.A0]);
         Set(Register.A1, definitionState[Register.A1]);
         Set(Register.OS, definitionState[Register.OS]);
         Set(Register.OV, definitionState[Register.OV]);
         Set(Register.RLO, definitionState[Register.RLO]);
      }

      public RegisterDefinitionStateBuilder(Mc7RegisterSet registerSet)
      : this(registerSet, DefinitionState.Undefined)
      {
      }

      /// <summary>
      /// Each flag set in the MC7 set marks its register Defined; every register whose flag is
      /// clear gets registerNotSetState.
      /// </summary>
      public RegisterDefinitionStateBuilder(Mc7RegisterSet registerSet, DefinitionState registerNotSetState)
      {
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.ACCU1);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.ACCU2);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.ACCU3);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.ACCU4);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.AR1);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.AR2);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.DB);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.DI);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.A0);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.A1);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.OS);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.OV);
         SetDefinitionStateForMc7Register(registerNotSetState, registerSet, Mc7RegisterSet.RLO);
      }

      /// <summary>
      /// Writes the low two bits of state into the register's field and leaves all other fields as
      /// they were. Example with shift 4 and state value 1: bits 4–5 are first forced to 11, the
      /// inverted state shifted and masked gives bit 5 only, and removing it leaves 01 in bits 4–5.
      /// </summary>
      public RegisterDefinitionStateBuilder Set(Register register, DefinitionState state)
      {
         int shift = (int)register;
         int shiftedMask = GetShiftedMask(register);

         int cleared = m_RegisterStates | shiftedMask;
         // The unary ~ binds tighter than <<, so the state is inverted before shifting; masking
         // keeps only the field bits that must end up zero.
         int newRegisterState = (shiftedMask & ~(int)state << shift);
         int mask = ~newRegisterState;

         m_RegisterStates = cleared & mask;

         return this;
      }

      /// <summary>
      /// An Unknown state leaves the register's current field untouched instead of overwriting it.
      /// </summary>
      public RegisterDefinitionStateBuilder SetRegisterIfKnown(Register register, DefinitionState state)
      {
         if (state != DefinitionState.Unknown)
         {
            Set(register, state);
         }

         return this;
      }

      /// <summary>
      /// The int is copied into the new state, so later Set calls on this builder do not affect
      /// states already built.
      /// </summary>
      public RegisterDefinitionState Build()
      {
         return new RegisterDefinitionState(m_RegisterStates);
      }

      public override string ToString() => Build().ToString();

      private void SetDefinitionStateForMc7Register(DefinitionState registerNotSetState, Mc7RegisterSet registerSet, Mc7RegisterSet mc7Register)
      {
         Register register = GetRegisterFromMc7Register(mc7Register);
         // mc7Register is always a single flag here, so any shared bit means that register is in
         // the set.
         bool isRegisterSet = (registerSet & mc7Register) != 0;
         if (isRegisterSet)
         {
            Set(register, DefinitionState.Defined);
         }
         else
         {
            Set(register, registerNotSetState);
         }
      }

      /// <summary>
      /// Only single MC7 flags map to a register; a combined or unlisted value throws
      /// ArgumentException.
      /// </summary>
      private static Register GetRegisterFromMc7Register(Mc7RegisterSet mc7Register)
      {
         switch (mc7Register)
         {
            case Mc7RegisterSet.ACCU1:
               return Register.Accu1;
            case Mc7RegisterSet.ACCU2:
               return Register.Accu2;
            case Mc7RegisterSet.ACCU3:
               return Register.Accu3;
            case Mc7RegisterSet.ACCU4:
               return Register.Accu4;
            case Mc7RegisterSet.AR1:
               return Register.AR1;
            case Mc7RegisterSet.AR2:
               return Register.AR2;
            case Mc7RegisterSet.DB:
               return Register.DB;
            case Mc7RegisterSet.DI:
               return Register.DI;
            case Mc7RegisterSet.A0:
               return Register.A0;
            case Mc7RegisterSet.A1:
               return Register.A1;
            case Mc7RegisterSet.OS:
               return Register.OS;
            case Mc7RegisterSet.OV:
               return Register.OV;
            case Mc7RegisterSet.RLO:
               return Register.RLO;
         }

         throw new ArgumentException($"The MC7 register '{mc7Register}' can not be matched to a {typeof(Register).FullName} enum value",
                                     nameof(mc7Register));
      }

      private static int GetShiftedMask(Register register)
      {
         int shift = (int)register;
         return REGISTER_MASK << shift;
      }

      /// <summary>
      /// Each register in RegisterDefinitionState.Registers gets the state's value ORed in at its
      /// own shift.
      /// </summary>
      private static int GetAllRegistersWithState(DefinitionState definitionState)
      {
         int registerStates = 0;
         foreach (Register register in RegisterDefinitionState.Registers)
         {
            registerStates |= ((int)definitionState << (int)register);
         }

         return registerStates;
      }
   }
}
