/*
 * Keeps the full attribute path string used as the Optimization property adapter name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal static class BlockLogicPropertyAdapterNames
    {
        public const string Optimization = "Siemens.Simatic.Lang.Model.Blocks.IGeneralBlockSourceData.OnlySymbolicAccess";
    }
}
