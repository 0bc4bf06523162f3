/*
 * Builds the compiler plug-ins for code blocks, data blocks, user data types and system elements;
 * every call makes a new factory with newly made collectors, synchronizers and foreground
 * compilers, so the factories share only CoreExtensionFacade.Instance.
 */
using Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// Makes the compiler factories the compiler DLCs host, with the block data collectors, result synchronizers and
    /// foreground compilers they work with.
    /// </summary>
    internal static class BlockCompilerFactoryBootstrap
    {
        public static ICompilerPlugIn CreateCodeBlockCompilerFactory()
        {
            // One instance fills both collector parameters, since BlockDataCollector implements
            // the block data and compile unit collector interfaces and keeps no state of its own.
            var blockDataCollector = new BlockDataCollector();
            return new CodeBlockCompilerFactory(blockDataCollector, blockDataCollector, new BlockCompileResultSynchronizer(), new TiaForegroundCodeBlockCompiler(), new CodeBlockBodyPreparer());
        }

        public static ICompilerPlugIn CreateDataBlockCompilerFactory()
        {
            return new DataBlockCompilerFactory(new BlockDataCollector(), new BlockCompileResultSynchronizer(), new TiaForegroundDataBlockCompiler(), CoreExtensionFacade.Instance);
        }

        public static ICompilerPlugIn CreateUserDataTypeCompilerFactory()
        {
            // User data types get their own synchronizer rather than
            // BlockCompileResultSynchronizer.
            return new UserDataTypeCompilerFactory(new BlockDataCollector(), new UserDataTypeDataSynchronizer(), CoreExtensionFacade.Instance);
        }

        public static ICompilerPlugIn CreateSystemElementCompilerFactory()
        {
            return new SystemElementCompilerFactory();
        }
    }
}
