/*
 * Attribute that can be applied to a class more than once; each instance stores one
 * ProgrammingLanguage value and returns it as a plain Enum from GetEnum.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SupportedProgrammingLanguageAttribute : EnumerableIdentityAttribute
    {
        private readonly ProgrammingLanguage m_Language;

        public SupportedProgrammingLanguageAttribute(ProgrammingLanguage language)
        {
            m_Language = language;
        }

        public override Enum GetEnum()
        {
            return m_Language;
        }
    }
}
