/*
 * Outcome of generating source from a block; NoObject implicitly equals 3.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal enum GenerateSourceFromBlockState 
    { 
        Okay = 0, 
        InvalidObject = 1, 
        UnsupportedObject = 2,
        NoObject,
    };
}
