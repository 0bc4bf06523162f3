// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed class AnyVariableValue, as the parts name it:
// one variable of a remote variable read: the object (RID) and the address list of the attribute asked for, and the
// value the device returns for it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class AnyVariableValue
    {
        /// <summary>The object the variable belongs to.</summary>
        public Rid ObjectRID { get; set; }

        /// <summary>The address of the variable within the object (attribute ids, outermost first).</summary>
        public uint[] AddressList { get; set; }

        /// <summary>The value read; empty until a read filled it.</summary>
        public Value VariableValue { get; set; } = new Value();
    }
}
