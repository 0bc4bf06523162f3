/*
 * Declares a factory whose single method takes no arguments and returns a coded blocks generator.
 */
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories
{
    internal interface ICodedBlocksGeneratorFactory
    {
        ICodedBlocksGenerator CreateCodedBlocksGenerator();
    }
}
