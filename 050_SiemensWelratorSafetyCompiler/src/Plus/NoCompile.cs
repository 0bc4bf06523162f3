/*
 * Compile object that does no work: Compile returns Finished without looking at the overall
 * compile result. It can still carry a compile filter, so the caller can store one at the chosen
 * stage. With filter type No it has no filter, and reading FCompileFilter throws.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus
{

    internal class NoCompile : DisposableCompileBase
    {
        #region fields
        private readonly FCompileFilterBase m_CompileFilterBase;
        #endregion


        #region constructor

        /// <summary>
        /// Defaults to no filter and filter type No, which the main constructor accepts without a
        /// filter.
        /// </summary>
        public NoCompile(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory) :
            this(fCompileData, plusCompilerBlFactory, null, CompileFilterType.No)
        {
        }

        public NoCompile(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory, FCompileFilterBase compileFilterBase, CompileFilterType compileFilterType) :
            base(fCompileData, plusCompilerBlFactory)
        {
            // A null filter is accepted only together with CompileFilterType.No, so any other type
            // always has a filter to return.
            if (compileFilterBase == null && compileFilterType != CompileFilterType.No)
            {
                throw new System.ArgumentNullException("compileFilterBase");
            }

            m_CompileFilterBase = compileFilterBase;
            FCompileFilterType = compileFilterType;
        }
        #endregion


        protected override CompileReturnValue DispCompileInternal()
        {
            return CompileReturnValue.Finished;
        }

        /// <summary>
        /// Because this is false, Compile never returns the stored overall result; Finished comes
        /// back even when that result is invalid.
        /// </summary>
        protected override Boolean CheckOverallCompileResult
        {
            get { return false; }
        }

        public override FCompileFilterBase FCompileFilter
        {
            get
            {
                if (FCompileFilterType == CompileFilterType.No)
                {
                    throw new NotSupportedException("NoCompile does not have a compile filter.");
                }
                return m_CompileFilterBase;
            }
        }

        public override CompileFilterType FCompileFilterType { get; }
    }
}
