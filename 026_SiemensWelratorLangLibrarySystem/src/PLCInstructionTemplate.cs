/*
 * Holds the type lists and operation lists of a PLC instruction template, each keyed by string,
 * exactly as passed to the internal constructor. The properties return the same dictionaries with
 * no copy, so changes made through them change the template.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    class PLCInstructionTemplate : VELVOTROInstructionTemplate
    {
        private Dictionary<string, IList<ISplSwType>> m_Types;
        private Dictionary<string, IList<string>> m_Operations;

        internal PLCInstructionTemplate(Dictionary<string, IList<ISplSwType>> types,
            Dictionary<string, IList<string>> operations)
        {
            m_Types = types;
            m_Operations = operations;
        }

        public Dictionary<string, IList<ISplSwType>> Types
        {
            get { return m_Types; }
        }

        public Dictionary<string, IList<string>> Operations
        {
            get { return m_Operations; }
        }
    }
}
