/*
 * Keeps one lazily loaded block context for the length of a copy operation. Cache stores the
 * getter without calling it, and the context is fetched on the first BlockContext read and then
 * reused. Only the outermost Cache call owns the entry: nested calls get a disposable that does
 * nothing, and disposing the outer one clears the entry, after which BlockContext is null.
 */
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using System;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    internal sealed class BlockContextCache
    {
        private sealed class DoOnDispose : IDisposable
        {
            private Action m_Action;

            private DoOnDispose(Action action)
            {
                m_Action = action;
            }

            internal static IDisposable Nothing()
            {
                return new DoOnDispose(null);
            }

            internal static IDisposable Invoke(Action action)
            {
                return new DoOnDispose(action);
            }

            void IDisposable.Dispose()
            {
                m_Action?.Invoke();
                // Clearing the action makes a second Dispose do nothing.
                m_Action = null;
            }
        }

        private Lazy<BlockContextInfo> m_BlockContextLazy;

        internal BlockContextInfo BlockContext => m_BlockContextLazy?.Value;

        internal IDisposable Cache(Func<BlockContextInfo> getBlockContextInfo)
        {
            if (getBlockContextInfo == null)
                throw new ArgumentNullException(nameof(getBlockContextInfo));

            if (m_BlockContextLazy != null)
                return DoOnDispose.Nothing();

            m_BlockContextLazy = new Lazy<BlockContextInfo>(getBlockContextInfo);
            return DoOnDispose.Invoke(ReleaseContext);
        }

        private void ReleaseContext()
        {
            m_BlockContextLazy = null;
        }
    }
}
