/*
 * Shared base for compile objects. It checks and stores the compile data and the factory. Its
 * Compile method throws after Dispose. When the subclass asks for it and the recorded result is
 * already invalid, Compile returns the overall result; otherwise it dispatches to the subclass's
 * DispCompileInternal. Dispose runs the OnDispose hook at most once.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.CommonLogic.DOLInternal;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    internal abstract class DisposableCompileBase : IFCompile
    {
        private Boolean m_Disposed;
        /// <summary>
        /// Captured once in the constructor so the ObjectDisposedException names the concrete
        /// subclass rather than this base type.
        /// </summary>
        private readonly Type m_TypeInfoForLogging;

        protected DisposableCompileBase(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory)
        {
            if (fCompileData == null)
            {
                throw new System.ArgumentNullException("fCompileData");
            }
            if (plusCompilerBlFactory == null)
            {
                throw new System.ArgumentNullException("plusCompilerBlFactory");
            }

            FCompileData = fCompileData;
            PlusCompilerBlFactory = plusCompilerBlFactory;

            m_TypeInfoForLogging = GetType();
        }

        public CompileReturnValue Compile()
        {
            CheckForDisposed();

            // Only when the subclass sets CheckOverallCompileResult and the compile data already
            // holds an invalid result is the subclass's work skipped. In that case the stored
            // overall result is returned unchanged.
            if (CheckOverallCompileResult && !FCompileData.IsCompileResultValid)
            {
                return FCompileData.OverallCompileResult;
            }
            else
            {
                return DispCompileInternal();
            }
        }

        public ICompileFeedback CompileFeedback
        {
            get
            {
                // Feedback is not owned here; it is the progress feedback of the compile data, so
                // every compile object sharing that data reports to the same place.
                return ProgressFeedback;
            }
        }

        protected IPlusCompileBlFactory PlusCompilerBlFactory { get; private set; }

        protected IProgressFeedback ProgressFeedback
        {
            get
            {
                return FCompileData.ProgressFeedback;
            }
        }

        protected abstract CompileReturnValue DispCompileInternal();

        protected abstract Boolean CheckOverallCompileResult { get; }

        public IFCompileData FCompileData { get; private set; }

        public abstract FCompileFilterBase FCompileFilter { get; }

        public abstract CompileFilterType FCompileFilterType { get; }

        /// <summary>
        /// The flag is set before OnDispose runs, so a second call does nothing and the hook is not
        /// rerun even if it threw the first time.
        /// </summary>
        public void Dispose()
        {
            if(!m_Disposed)
            {
               m_Disposed = true;
               OnDispose();
            }
        }

        protected virtual void OnDispose()
        {
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
               throw new ObjectDisposedException(m_TypeInfoForLogging.FullName);
            }
        }
    }
}
