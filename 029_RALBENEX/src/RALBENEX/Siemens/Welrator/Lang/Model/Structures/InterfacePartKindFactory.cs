/*
 * Narrows the int to byte before casting to InterfacePartKind and keeps only the low eight bits,
 * so 511 becomes 255 in the default unchecked context.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class InterfacePartKindFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return (global::Siemens.Welrator.Lang.Model.Structures.InterfacePartKind) ((byte) value);
        }
    }
}
