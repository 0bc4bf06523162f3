// Stands in for the host framework's WeakDelegate: a delegate that holds its target weakly, so that
// it doesn't keep the target alive; once the target is collected, invoking does nothing.
using System;
using System.Reflection;

namespace Siemens.Automation.Basics
{
    public class WeakDelegate
    {
        private readonly WeakReference m_Target;
        private readonly MethodInfo m_Method;
        private readonly bool m_IsStatic;

        public WeakDelegate(Delegate @delegate)
        {
            if (@delegate == null)
            {
                return;
            }
            m_Method = @delegate.Method;
            m_IsStatic = @delegate.Target == null;
            m_Target = m_IsStatic ? null : new WeakReference(@delegate.Target);
        }

        public bool IsAlive => m_Method != null && (m_IsStatic || m_Target.IsAlive);

        protected object DynamicInvokeImpl(object[] args)
        {
            if (m_Method == null)
            {
                return null;
            }
            object target = null;
            if (!m_IsStatic)
            {
                target = m_Target.Target;
                if (target == null)
                {
                    return null;
                }
            }
            try
            {
                return m_Method.Invoke(target, args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                throw ex.InnerException;
            }
        }
    }
}
