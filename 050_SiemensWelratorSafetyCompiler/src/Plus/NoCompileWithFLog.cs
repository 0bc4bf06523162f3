/*
 * Compile object that compiles nothing but records the compile. It marks the blocks selected for
 * compilation as outdated for the F CPU in the changelog service, writes a Compile entry to the
 * CPU's failsafe log, and returns Finished.
 */
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    internal class NoCompileWithFLog : DisposableCompileBase
    {
        private IFailsafeLogService m_FailsafeLogService;
        private IChangelogServiceProvider m_ChangelogServiceProvider;

        /// <summary>
        /// Always null: this compile object offers no filter.
        /// </summary>
        public override CompileFilter.FCompileFilterBase FCompileFilter
        {
            get
            {
                return null;
            }
        }

        public override CompileFilterType FCompileFilterType
        {
            get; 
        }

        protected override bool CheckOverallCompileResult
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Neither service is checked for null; both are dereferenced only when Compile reaches
        /// DispCompileInternal.
        /// </summary>
        public NoCompileWithFLog(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory, IFailsafeLogService failsafeLogService, IChangelogServiceProvider changelogServiceProvider)
			: base(fCompileData, plusCompilerBlFactory)
        {
            m_FailsafeLogService = failsafeLogService;
            m_ChangelogServiceProvider = changelogServiceProvider;
        }

        protected override CompileReturnValue DispCompileInternal()
        {
            // The changelog is updated before the log entry is written, and only the Rid values of
            // the blocks to compile are passed.
            m_ChangelogServiceProvider.SetOutdatedFBlocks(FCompileData.FCpu, FCompileData.FBlocksToCompile.Select(b => b.Rid));
            WriteFChangelogEntry();
			return CompileReturnValue.Finished;
        }

        private void WriteFChangelogEntry()
        {
            m_FailsafeLogService.Get(FCompileData.Cpu).Log(Category.Compile);
        }
    }
}
