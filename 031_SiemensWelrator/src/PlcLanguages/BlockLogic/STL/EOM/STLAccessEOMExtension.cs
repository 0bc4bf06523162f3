/*
 * Converts access modes between the internal AwlAccess enum and the object-model STLAccessEOM
 * enum. Going to STLAccessEOM drops the timer and counter range variants. ToAwlAccess restores
 * those variants from the operand range it is given, so a value survives a round trip only when
 * the caller supplies the matching range.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
  internal static class STLAccessEOMExtension
  {
    public static STLAccessEOM ToAwlAccessEOM(this AwlAccess awlAccess)
    {
      // Memory indirect is checked first, so it wins over the register-indirect branch.
      if (awlAccess.IsMemoryIndirectAccess())
        return STLAccessEOM.MemoryIndirect;
      if (awlAccess.IsRegisterIndirectAccess())
      {
        switch (awlAccess)
        {
          case AwlAccess.RegisterIndirect_RI_1_RangeTimer:
          case AwlAccess.RegisterIndirect_RI_1:
            return STLAccessEOM.RegisterIndirect_RI_1;
          case AwlAccess.RegisterIndirect_RI_2_RangeCounter:
          case AwlAccess.RegisterIndirect_RI_2:
            return STLAccessEOM.RegisterIndirect_RI_2;
        }
      }
      // Any other value, including register-indirect values not listed above, maps to undef.
      return STLAccessEOM.undef;
    }

    public static bool IsIndirectAccess(this STLAccessEOM access)
    {
      switch (access)
      {
        case STLAccessEOM.MemoryIndirect:
        case STLAccessEOM.RegisterIndirect_RI_1:
        case STLAccessEOM.RegisterIndirect_RI_2:
          return true;
        default:
          return false;
      }
    }

    public static AwlAccess ToAwlAccess(
      this STLAccessEOM access,
      OperandRange range)
    {
      switch (access)
      {
        case STLAccessEOM.MemoryIndirect:
          return AwlAccess.MemoryIndirect;
        case STLAccessEOM.RegisterIndirect_RI_1:
          // Example: RegisterIndirect_RI_1_RangeTimer becomes RI_1 and comes back as
          // RegisterIndirect_RI_1_RangeTimer only with OperandRange.Timer; any other range gives
          // plain RegisterIndirect_RI_1.
          return range == OperandRange.Timer ? AwlAccess.RegisterIndirect_RI_1_RangeTimer : AwlAccess.RegisterIndirect_RI_1;
        case STLAccessEOM.RegisterIndirect_RI_2:
          // Only the counter range restores the ranged variant here.
          return range == OperandRange.Counter ? AwlAccess.RegisterIndirect_RI_2_RangeCounter : AwlAccess.RegisterIndirect_RI_2;
        default:
          return AwlAccess.undef;
      }
    }
  }
}
