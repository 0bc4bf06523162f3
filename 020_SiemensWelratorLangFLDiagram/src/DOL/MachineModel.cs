/*
 * Describes the registers of each compile target as fixed tables. GetRegister builds a new
 * RegisterType array for MC7, MC7Plus or IL. Each entry holds a name, a RegisterUsage, a
 * byte-border flag, and a minimum and maximum passed straight to the constructor. RegisterType is
 * read-only after construction.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;

namespace Siemens.Welrator.Lang.FLDiagram.DOL

{
   internal static class MachineModel
   {
      public static RegisterType[] GetRegister(TargetType target)
      {
         RegisterType[] register = null;

         // Any other target leaves register null, so callers get null rather than an empty array.
         switch (target)
         {
            case TargetType.MC7:
               // MC7 has one Bool register RLO with range 1 to 1 and one byte-bordered ACCU for
               // non-Bool values with range 8 to 32.
               register = new RegisterType[] {
                                                                      new RegisterType("RLO", RegisterUsage.Bool, false, 1, 1),
                                                                      new RegisterType("ACCU", RegisterUsage.NonBoolOnly, true, 8, 32)
                                                                   };
               break;
            case TargetType.MC7Plus:
               // MC7Plus has the same RLO plus four byte-bordered accumulators, ACCU1 to ACCU4,
               // each with range 8 to 64.
               register = new RegisterType[] {
                                                                      new RegisterType("RLO", RegisterUsage.Bool, false, 1, 1),
                                                                      new RegisterType("ACCU1", RegisterUsage.NonBoolOnly, true, 8, 64),
                                                                      new RegisterType("ACCU2", RegisterUsage.NonBoolOnly, true, 8, 64),
                                                                      new RegisterType("ACCU3", RegisterUsage.NonBoolOnly, true, 8, 64),
                                                                      new RegisterType("ACCU4", RegisterUsage.NonBoolOnly, true, 8, 64)
                                                                   };
               break;
            case TargetType.IL:
               // IL has no RLO. It has one general ACCU with range 1 to 64 and an ENO register for
               // flags.
               register = new RegisterType[] {
                                                                      new RegisterType("ACCU", RegisterUsage.General, true, 1, 64),
                                                                      new RegisterType("ENO", RegisterUsage.Flags, false, 1, 1)
                                                                  };
               break;
         }

         return register;
      }

      public enum RegisterUsage
      {
         General,
         Bool,
         NonBoolOnly,
         Addresses,
         Blocks,
         Flags,
         OtherUnlimited,
      }

      /// <summary>
      /// Describes one register. Minimum and Maximum are stored as given, with no check that
      /// Minimum is not greater than Maximum.
      /// </summary>
      public class RegisterType
      {
         private string m_Name;
         private RegisterUsage m_Usage;
         private bool m_ByteBorders;
         private int m_Minimum;
         private int m_Maximum;

         public RegisterType(string name, RegisterUsage usage, bool borders, int minimum, int maximum)
         {
            m_Name = name;
            m_Usage = usage;
            m_ByteBorders = borders;
            m_Minimum = minimum;
            m_Maximum = maximum;
         }

         public string Name
         {
            get
            {
               return m_Name;
            }
         }

         public RegisterUsage Usage
         {
            get
            {
               return m_Usage;
            }
         }

         public bool ByteBorders
         {
            get
            {
               return m_ByteBorders;
            }
         }

         public int Minimum
         {
            get
            {
               return m_Minimum;
            }
         }

         public int Maximum
         {
            get
            {
               return m_Maximum;
            }
         }
      }
   }
}
