/*
 * Creates a software type for a number, type class and name by delegating to the compatibility
 * wrapper factory from SplTypes.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    internal partial class NonLibraryInstructionInfoFactory
    {
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType GetSplType(int number, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, string name)
        {
            var factory = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory();
            // The signed number is cast to uint because CreateType takes an unsigned value.
            return factory.CreateType(type, (uint)number, name);
        }
    }
}
