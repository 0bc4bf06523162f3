using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
   /// <summary>
   /// An immutable value to keep track of registers and other status fields
   /// within the ControlFlowGraph.
   /// </summary>
   internal struct RegisterDefinitionState : IEquatable<RegisterDefinitionState>, IComparable<RegisterDefinitionState>, IComparable
   {
      /// <summary>
      /// Each register owns two adjacent bits, which hold one of the four DefinitionState values.
      /// The register's enum value is the bit offset of its slot.
      /// </summary>
      private const int REGISTER_MASK = 0b11;

      /// <summary>
      /// Only registers listed here are set by the all-registers value; any other register keeps
      /// zero bits there.
      /// </summary>
      private static readonly IEnumerable<Register> s_Registers = new Register[]
      {
         Register.Accu1,
         Register.Accu2,
         Register.AR1,
         Register.AR2,
         Register.DB,
         Register.DI,
         Register.RLO,
         Register.OS,
         Register.OV,
         Register.A0,
         Register.A1,
         Register.Accu3,
         Register.Accu4,
      };

      /// <summary>
      /// A set of provided definition states for each register.
      /// </summary>
      /// <remarks>This is an internal field, which will behave in a backwards
      ///          incompatible manner should the enumeration <see cref="Register"/>
      ///          or <see cref="DefinitionState"/> change.</remarks>
      private readonly int m_RegisterStates;

      /// <summary>
      /// Builds the packed value with every listed register set to allRegistersState, then copies
      /// it.
      /// </summary>
      public RegisterDefinitionState(DefinitionState allRegistersState)
         : this(new RegisterDefinitionState(
            GetAllRegistersWithState(allRegistersState)))
      {
      }

      public RegisterDefinitionState(RegisterDefinitionState other)
      {
         m_RegisterStates = other.m_RegisterStates;
      }

      /// <summary>
      /// The value is taken unchecked, so bits outside the register slots are kept and affect
      /// equality, ordering and hashing.
      /// </summary>
      internal RegisterDefinitionState(int initialState)
      {
         m_RegisterStates = initialState;
      }

      public DefinitionState this[Register register]
      {
         get
         {
            // Example: at offset 4 with packed bits 0b110000, the mask is 0b110000 and shifting
            // back yields 3.
            var shift = (int)register;
            var mask = GetShiftedMask(register);
            return (DefinitionState)((m_RegisterStates & mask) >> shift);
         }
      }

      /// <summary>
      /// Checks if a register is <see cref="DefinitionState.Unknown"/>.
      /// </summary>
      public bool IsUnknown(Register register)
      {
         return this[register] == DefinitionState.Unknown;
      }

      /// <summary>
      /// Checks if a register is <see cref="DefinitionState.Defined"/>.
      /// </summary>
      public bool IsDefined(Register register)
      {
         return this[register] == DefinitionState.Defined;
      }

      /// <summary>
      /// Checks if a register is <see cref="DefinitionState.Undefined"/>.
      /// </summary>
      public bool IsUndefined(Register register)
      {
         return this[register] == DefinitionState.Undefined;
      }

      /// <summary>
      /// Checks if a register is <see cref="DefinitionState.Ambiguous"/>.
      /// </summary>
      public bool IsAmbigious(Register register)
      {
         return this[register] == DefinitionState.Ambiguous;
      }

      /// <summary>
      /// Checks if all registers are defined with the provided
      /// <paramref name="definitionState"/>.
      /// </summary>
      public bool All(DefinitionState definitionState)
      {
         // Compares the whole packed value, so any bit set outside the listed registers makes this
         // false.
         return m_RegisterStates == GetAllRegistersWithState(definitionState);
      }

      [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
      public static IEnumerable<Register> Registers => s_Registers;

      public bool Equals(RegisterDefinitionState other)
      {
         return this.m_RegisterStates == other.m_RegisterStates;
      }

      /// <summary>
      /// Orders by the packed integer. This gives a consistent total order, but the order means
      /// nothing per register.
      /// </summary>
      public int CompareTo(RegisterDefinitionState other)
      {
         return m_RegisterStates.CompareTo(other.m_RegisterStates);
      }

      int IComparable.CompareTo(object other)
      {
         if (other == null)
         {
            throw new ArgumentNullException("other", "No comparable value was passed");
         }

         if (other.GetType() != this.GetType())
         {
            throw new ArgumentException(
               string.Format("Object is not a {0}", typeof(RegisterDefinitionState)
                  .FullName), "other");
         }

         return CompareTo((RegisterDefinitionState)other);
      }

      public override bool Equals(object other)
      {
         if (other == null)
         {
            return false;
         }

         if (other.GetType() != typeof(RegisterDefinitionState))
         {
            return false;
         }

         return Equals((RegisterDefinitionState)other);
      }

      /// <summary>
      /// Equal states share the packed value, so the hash agrees with Equals.
      /// </summary>
      public override int GetHashCode()
      {
         return m_RegisterStates;
      }

      public override string ToString()
      {
         var builder = new StringBuilder();
         // Relies on the DefinitionState values from Unknown to Ambiguous being consecutive.
         for (var state = DefinitionState.Unknown; state <= DefinitionState.Ambiguous; state++)
         {
            builder.Append(state).Append(":{");
            var first = true;
            // Steps by two to move from one two-bit slot to the next. Only registers on these
            // offsets from Accu1 to Accu4 are printed.
            for (var register = Register.Accu1; register <= Register.Accu4; register += 2)
            {
               if (this[register] != state)
               {
                  continue;
               }

               if (!first)
               {
                  builder.Append(",");
               }

               first = false;
               builder.Append(register);
            }

            builder.Append("}");
            // No separator follows the last group, so the text ends with "Ambiguous:{...}".
            if (state != DefinitionState.Ambiguous)
            {
               builder.Append(", ");
            }
         }

         return builder.ToString();
      }

      /// <summary>
      /// Works slot by slot, because each register's two bits stay in place under OR and AND.
      /// </summary>
      public static RegisterDefinitionState operator |(RegisterDefinitionState lhs, RegisterDefinitionState rhs)
      {
         var value = new RegisterDefinitionState(lhs.m_RegisterStates | rhs.m_RegisterStates);
         return value;
      }

      public static RegisterDefinitionState operator &(RegisterDefinitionState lhs, RegisterDefinitionState rhs)
      {
         var value = new RegisterDefinitionState(lhs.m_RegisterStates & rhs.m_RegisterStates);
         return value;
      }

      public static bool operator ==(RegisterDefinitionState lhs, RegisterDefinitionState rhs)
      {
         return lhs.Equals(rhs);
      }

      public static bool operator !=(RegisterDefinitionState lhs, RegisterDefinitionState rhs)
      {
         return !(lhs == rhs);
      }

      /// <summary>
      /// Determine the bit mask for a given register.
      /// </summary>
      /// <remarks>Each register is set aside two bits in an integer.</remarks>
      private static int GetShiftedMask(Register register)
      {
         var shift = (int)register;
         return REGISTER_MASK << shift;
      }

      /// <summary>
      /// Generates a value in which every register has the provided
      /// <paramref name="definitionState"/>.
      /// </summary>
      private static int GetAllRegistersWithState(DefinitionState definitionState)
      {
         var value = 0;
         foreach (var register in Registers)
         {
            // No mask is applied here, so the state value must fit in two bits or it spills into
            // the next slot. Example: value 2 at offset 4 adds 0b10 << 4 = 32.
            value |= (((int)definitionState) << (int)register);
         }

         return value;
      }
   }
}
