using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Runs an action when it is disposed, once: the end of a scope opened with a using block.
    /// Further disposables can be chained to run after it.
    /// </summary>
    public sealed class OnDisposeDo : IDisposable
    {
        private Action m_Action;

        public OnDisposeDo(Action action)
        {
            m_Action = action;
        }

        /// <summary>Disposes <paramref name="next"/> after this one; returns the chain.</summary>
        public OnDisposeDo AndThenDispose(IDisposable next)
        {
            Action first = m_Action;
            m_Action = () =>
            {
                first?.Invoke();
                next?.Dispose();
            };
            return this;
        }

        /// <summary>Runs <paramref name="next"/> after this one's action; returns the chain.</summary>
        public OnDisposeDo AndThenInvoke(Action next)
        {
            Action first = m_Action;
            m_Action = () =>
            {
                first?.Invoke();
                next?.Invoke();
            };
            return this;
        }

        /// <summary>Names the client the scope was opened for (kept for diagnosis); returns the chain.</summary>
        public OnDisposeDo WithClientInfo(object clientInfo)
        {
            ClientInfo = clientInfo;
            return this;
        }

        /// <summary>The client the scope was opened for, as named by <see cref="WithClientInfo"/>.</summary>
        public object ClientInfo { get; private set; }

        public void Dispose()
        {
            Action action = m_Action;
            m_Action = null;
            action?.Invoke();
        }
    }
}
