/*
 * Narrows the int to short before casting to InterfacePartVersion, so 65535 becomes -1 and 65536
 * becomes 0 in the default unchecked context.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class InterfacePartVersionFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return (global::Siemens.Welrator.Lang.Model.Structures.InterfacePartVersion) ((short) value);
        }
    }
}
