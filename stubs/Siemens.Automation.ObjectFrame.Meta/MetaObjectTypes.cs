// Stands in for the host framework's object frame: the meta model's object types by their role, as the RSE logic
// names them (the program's logic blocks, FB and FC, and its data blocks).
namespace Siemens.Automation.ObjectFrame.Meta
{
    public static class MetaObjectTypes
    {
        public static readonly TypeId LogicBlock = TypeId.WELRATOR_S7_Fanout;

        public static readonly TypeId DataBlock = TypeId.WELRATOR_S7_Datablock;
    }
}
