using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Global.
    /// </summary>
    internal enum InterfaceValueType
    {
        Global,
        LocalIdb,
        CallIdb,
        LocallyWiredToItself,
        Constant,
        Interface,
        Tag,
        Label,
        Call,
        Standard,
        CodedIdentification,
        // The value of an evaluable data block, as the interface value factory names it (implicit value).
        EvtalinbleDataBlock
    }
}
