/*
 * Holds the fixed description of one editor starter: its name, priority, service id and loading
 * behavior, plus the block types and languages it handles. The values are set once in the
 * constructor and exposed only through explicit IEditorStarterMeta members, so they can be read
 * only through that interface. The two lists are stored as the references the caller passed in.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal class EditorStarterMeta : IEditorStarterMeta
    {
        public EditorStarterMeta(string name, int priority, string serviceId, EditorStarterBehavior behavior, IList<BlockClass> blockTypes, IList<ProgrammingLanguage> blockLanguages)
        {
            m_Name = name;
            m_Priority = priority;
            m_ServiceId = serviceId;
            m_Behavior = behavior;
            m_BlockTypes = blockTypes;
            m_BlockLanguages = blockLanguages;
        }

        string IEditorStarterMeta.Name
        {
            get { return m_Name; }
        }

        int IEditorStarterMeta.Priority
        {
            get { return m_Priority; }
        }

        string IEditorStarterMeta.ServiceId
        {
            get { return m_ServiceId; }
        }

        EditorStarterBehavior IEditorStarterMeta.Behavior
        {
            get { return m_Behavior; }
        }

        IList<BlockClass> IEditorStarterMeta.BlockTypes
        {
            get { return m_BlockTypes; }
        }

        IList<ProgrammingLanguage> IEditorStarterMeta.BlockLanguages
        {
            get { return m_BlockLanguages; }
        }

        /// <summary>
        /// This is a priority of 0. Because the facade orders starters by descending priority, a
        /// starter with priority 1 is tried before one with this value, and a starter with a
        /// negative priority after it.
        /// </summary>
        public const int DefaultPriority = 0;

        private readonly string m_Name;
        private readonly int m_Priority;
        private readonly string m_ServiceId;
        private readonly EditorStarterBehavior m_Behavior;
        private readonly IList<BlockClass> m_BlockTypes;
        private readonly IList<ProgrammingLanguage> m_BlockLanguages;
    }
}
