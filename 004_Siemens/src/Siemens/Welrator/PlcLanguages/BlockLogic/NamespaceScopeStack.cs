using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Maintains a stack of opened and closed namespace/of subroutines scopes, in order to determine which namespace a statement belongs to
    /// indpeendently from the IStatement.Owner property returning either a namespace name, or a subroutine name, depending on which one was opened last.
    /// </summary>
    internal class NamespaceScopeStack
    {
        /// <summary>
        /// Retrieves the current level of the stack.
        /// </summary>
        public bool TryGetNamespace(out string name )
        {
            // The innermost open scope is returned, that is, whichever name was pushed last.
            if (m_Stack.Count > 0)
            {
                name = m_Stack.Peek();
                return true;
            }
            name = null;
            return false;
        }

        /// <summary>
        /// Opens a new scope for the passed namespace/subroutine name.
        /// </summary>
        public void OpenScope(string name)
        {
            // Nothing stops the same name from being pushed twice; each push needs its own
            // CloseScope.
            m_Stack.Push(name);
        }

        /// <summary>
        /// Closes the latest scope -> removes the namespace/subroutine from the stack.
        /// </summary>
        public void CloseScope()
        {
            // Closing when nothing is open does nothing, so an extra close is silently ignored.
            if (m_Stack.Count == 0)
            {
                return;
            }

            m_Stack.Pop();
        }

        /// <summary>
        /// Returns if the stack is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return m_Stack.Count == 0; }
        }

        /// <summary>
        /// Clears the stack.
        /// </summary>
        public void Clear()
        {
            m_Stack.Clear();
        }

        private readonly Stack<string> m_Stack = new Stack<string>();

    }
}
