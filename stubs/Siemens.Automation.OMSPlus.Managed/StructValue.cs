// Stand-in for the host framework: the value of an OMS+ structure (its members by attribute id).
namespace Siemens.Automation.OMSPlus.Managed
{
    public class StructValue : System.IDisposable
    {
        /// <summary>The member at the path of attribute ids; the stand-in's structures, read from no device, have no members.</summary>
        public Error GetValue(uint[] aids, ref Value member)
        {
            return new Error { CodeNumber = 1, DebugInfo = "The structure has no member " + string.Join(".", aids ?? new uint[0]) + "." };
        }

        public void Dispose()
        {
        }
    }
}
