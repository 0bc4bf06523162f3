/*
 * Pairs a multi-language message with the action that resolves a read-only situation; the
 * constructor rejects a null message or action, so neither property ever returns null.
 */
using System;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame {
    public class ReadOnlyResolution {
        readonly MultiLanguageString m_Message;
        readonly Action m_Action;

        public ReadOnlyResolution(MultiLanguageString message, Action action) {
            if (message == null) throw new ArgumentNullException("message");
            if (action == null) throw new ArgumentNullException("action");

            m_Message = message;
            m_Action = action;
        }

        public MultiLanguageString Message {
            get { return m_Message; }
        }

        public Action Action {
            get { return m_Action; }
        }
    }
}
