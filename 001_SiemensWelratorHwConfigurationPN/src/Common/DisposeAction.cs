using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>Runs an action once when it is disposed (e.g. to undo a temporary setting at the end of a using block).</summary>
    internal sealed class DisposeAction : IDisposable
    {
        private Action m_Action;

        private DisposeAction(Action action)
        {
            m_Action = action;
        }

        public static IDisposable Create(Action action)
        {
            return new DisposeAction(action);
        }

        public void Dispose()
        {
            Action action = m_Action;
            m_Action = null;
            action?.Invoke();
        }
    }
}
