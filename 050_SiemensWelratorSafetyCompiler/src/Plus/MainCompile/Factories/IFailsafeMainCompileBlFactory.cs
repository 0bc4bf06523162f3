/*
 * Declares a factory for the main compile that creates a coded protection object, and a coded
 * interface for a given coded source block.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Factories
{
    internal interface IFailsafeMainCompileBlFactory
    {
        IFailsafeCodedProtection CreateCodedProtection();
        ICodedInterface CreateCodedInterface(IFCodedBlock fCodedSourceBlock);
    }
}
