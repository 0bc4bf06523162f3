/*
 * Converts variable names in both directions between the interface form and the code form.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.Conventions
{
    internal interface IInterfaceCodeVariableNameConverter
    {
        string ToInterfaceName(string codeName);

        string ToCodeName(string interfaceName);
    }
}
