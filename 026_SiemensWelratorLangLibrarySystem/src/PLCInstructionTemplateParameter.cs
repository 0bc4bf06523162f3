/*
 * Pairs a PLC instruction template with a compiler type string. The constructor builds the
 * PLCInstructionTemplate itself from the given type and operation dictionaries, so callers pass
 * the raw maps and read the template back through Template as its base type.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    class PLCInstructionTemplateParameter : VELVOTROInstructionTemplateParameter
    {
        private VELVOTROInstructionTemplate m_Template;
        private string m_TypeOfCompiler;

        internal PLCInstructionTemplateParameter(Dictionary<string, IList<ISplSwType>> types,
            Dictionary<string, IList<string>> operations, string typeOfCompiler)
        {
            m_Template = new PLCInstructionTemplate(types, operations);
            m_TypeOfCompiler = typeOfCompiler;
        }

        public VELVOTROInstructionTemplate Template
        {
            get { return m_Template; }
        }

        public string TypeOfCompiler
        {
            get { return m_TypeOfCompiler; }
        }
    }
}
