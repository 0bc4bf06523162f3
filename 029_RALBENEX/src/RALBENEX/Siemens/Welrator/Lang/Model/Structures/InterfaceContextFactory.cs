/*
 * Casts the int straight to InterfaceContext with no narrowing, so any int, 300 for example, is
 * kept whole whether or not it names a member.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class InterfaceContextFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return (global::Siemens.Welrator.Lang.Model.Structures.InterfaceContext) value;
        }
    }
}
