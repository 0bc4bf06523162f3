using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public static class AutoFill
    {
        public static bool IsAutoFillAllowed(this IMember member)
        {
            // COM1689149 We don't want to scratch things that might be intentionally custom-defined
            // like the name. That is why 'input/output' parameters will not be filled with the supported
            // auto-fill, but the other parameter sections will (due to defined naming conventions).
            if (member.Name.Equals(member.MemberView.Name, System.StringComparison.InvariantCultureIgnoreCase) && member.MemberView.BlockBL.Blocktype == BlockClass.FC)
                return false;
            return true;
        }
    }
}
