/*
 * Exposes, through the explicit ControllerTarget property, the target of the wrapped core object,
 * or null when no core object was given.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame {
    public class SearchAndOpenSupport : ISearchAndOpenSupport {
        readonly ICoreObject m_CoreObject;

        ICoreObject ISearchAndOpenSupport.ControllerTarget {
            get {
                return m_CoreObject == null ? null : m_CoreObject.GetTarget();
            }
        }

        public SearchAndOpenSupport(ICoreObject coreObject) {
            m_CoreObject = coreObject;
        }

    }
}
