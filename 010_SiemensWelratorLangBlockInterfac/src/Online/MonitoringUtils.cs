using Siemens.Automation.ObjectFrame.SimpleAccess;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
  internal static class MonitoringUtils
  {
    /// <summary>
    /// Checks whether or not the passed member can be monitored.
    /// </summary>
    /// <param name="member">The member that should be checked.</param>
    /// <returns><c>true</c> if it is monitorable, otherwise <c>false</c></returns>
    public static bool CanBeMonitored(this IMember member)
    {
      // Non-InOut members qualify; a null member is rejected before TypeData is read.
      if (member == null)
        return false;
      if (member.ParameterAccess != ParameterAccess.InOut)
        return true;

      ITypeData typeData = member.TypeData;

      // Arrays and structured types are excluded, but a member typed as an FB instance stays
      // monitorable even though it can have children.
      return !(typeData.IsArray || (typeData.CanHaveChildren() && !typeData.IsType(TypeClass.TC_BlockFB)));
    }
  }
}
