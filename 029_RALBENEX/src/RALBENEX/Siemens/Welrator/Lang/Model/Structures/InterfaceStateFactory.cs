/*
 * Casts the int directly to InterfaceState without narrowing, so every int value passes through,
 * whether or not it names a member.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class InterfaceStateFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return (global::Siemens.Welrator.Lang.Model.Structures.InterfaceState) value;
        }
    }
}
