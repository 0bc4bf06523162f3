/*
 * Caches one MacroInterface per MacroDescription: the base class calls CreateLookupValue for the
 * first request of each description and returns the stored interface after that.
 */
using Siemens.Welrator.Safety.Interface.FOM;

 
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal class MacroInterfaceLookupTable : MacroLookuptableBase<MacroDescription, MacroInterface>
    {
        protected override MacroInterface CreateLookupValue(MacroDescription selection)
        {
            return m_InterfaceGenerator.GenerateInterface(selection);
        }

        private readonly MacroInterfaceGenerator m_InterfaceGenerator = new MacroInterfaceGenerator();
    }
}
