/*
 * Concrete interface parameter whose value may be any IInterfaceValue; it adds nothing to the
 * generic base and is what InterfaceParameterTemplate instantiates.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class InterfaceParameter : InterfaceParameter<IInterfaceValue>
    {
        public InterfaceParameter(string name, InterfaceType interfaceType, InterfaceSection section, int sectionIndex, DataType dataType, CodedType codedType)
            : base(name, interfaceType, section, sectionIndex, dataType, codedType)
        {
        }
    }
}
