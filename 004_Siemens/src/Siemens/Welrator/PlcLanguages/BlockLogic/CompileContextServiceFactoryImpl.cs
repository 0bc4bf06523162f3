/*
 * Each call returns a new ArrayElementNumberInfoServiceImpl, so every caller starts with an empty
 * map.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class CompileContextServiceFactoryImpl : ICompileContextServiceFactory
    {
        public IArrayElementNumberInfoService CreateArrayElementNumberInfoService()
        {
            return new ArrayElementNumberInfoServiceImpl();
        }
    }
}
