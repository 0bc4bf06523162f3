/*
 * Holds editor view state between sessions: an opaque grid state object plus the device family and
 * programming language it belongs to. Because the class is marked Serializable and
 * GridSessionState is typed as object, serialization only succeeds if whatever is stored there is
 * itself serializable.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    [Serializable]
    public class InstructionProfileEditorViewSessionState
    {
        /// <summary>
        /// Kept as an untyped object, so this class never inspects it; only the code that created
        /// it knows its shape.
        /// </summary>
        private object m_GridSessionState;

        private string m_DeviceFamily;

        private string m_ProgrammingLanguage;

        public object GridSessionState
        {
            get { return m_GridSessionState; }
            set { m_GridSessionState = value; }
        }

        public string DeviceFamily
        {
            get { return m_DeviceFamily; }
            set { m_DeviceFamily = value; }
        }

        public string ProgrammingLanguage
        {
            get { return m_ProgrammingLanguage; }
            set { m_ProgrammingLanguage = value; }
        }

        public InstructionProfileEditorViewSessionState(object gridSessionState, string deviceFamily, string programmingLanguage)
        {
            m_GridSessionState = gridSessionState;
            m_DeviceFamily = deviceFamily;
            m_ProgrammingLanguage = programmingLanguage;
        }
    }
}
