/*
 * Declares an extension hook that takes an IBlockEvtalinble, an instruction block and a value
 * database for preinitialized members, plus a Release call.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface ICodedDbInitializerExtension
    {
        void ExtendInitializeFromPreinitializedMembers(IBlockEvtalinble evtalinble, IInstructionBlock instructionBlock, IValueDatabase valueDatabase);

        void Release();
    }
}
