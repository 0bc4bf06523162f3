/*
 * Turns an int into a BodyCompileState by first narrowing it to byte, so in the default unchecked
 * context 300 becomes 44 and -1 becomes 255.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class BodyCompileStateFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return (global::Siemens.Welrator.Lang.Model.Structures.BodyCompileState) ((byte) value);
        }
    }
}
