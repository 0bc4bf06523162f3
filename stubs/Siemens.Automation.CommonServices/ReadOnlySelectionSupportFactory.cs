// Stands in for the host framework's Siemens.Automation.CommonServices class ReadOnlySelectionSupportFactory:
// makes a read-only selection support from a predicate over the selected object.
using System;

namespace Siemens.Automation.CommonServices
{
    public static class ReadOnlySelectionSupportFactory
    {
        public static IReadOnlySelectionSupport CreateDelegateBased(Func<object, bool> isReadOnly)
        {
            if (isReadOnly == null)
            {
                throw new ArgumentNullException(nameof(isReadOnly));
            }

            return new DelegateBased(isReadOnly);
        }

        private sealed class DelegateBased : IReadOnlySelectionSupport
        {
            private readonly Func<object, bool> m_IsReadOnly;

            public DelegateBased(Func<object, bool> isReadOnly)
            {
                m_IsReadOnly = isReadOnly;
            }

            public bool IsReadOnly(object selectedObject)
            {
                return m_IsReadOnly(selectedObject);
            }
        }
    }
}
