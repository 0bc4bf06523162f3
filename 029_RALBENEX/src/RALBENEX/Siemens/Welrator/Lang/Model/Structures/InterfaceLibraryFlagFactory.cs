/*
 * Narrows the int to short before the cast to InterfaceLibraryFlag, so in the default unchecked
 * context 70000 becomes 4464 while -1 stays -1.
 */
namespace RALBENEX.Siemens.Welrator.Lang.Model.Structures
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class InterfaceLibraryFlagFactory : global::Siemens.Automation.ObjectFrame.Private.IEnumerationFactory
    {
        public object CreateEnumeration(int value)
        {
            return (global::Siemens.Welrator.Lang.Model.Structures.InterfaceLibraryFlag) ((short) value);
        }
    }
}
