/*
 * Attribute that can be applied to a class more than once, storing one DetailType value and
 * returning it as a plain Enum from GetEnum.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SupportedDetailTypeAttribute : EnumerableIdentityAttribute
    {
        private readonly DetailType m_DetailType;

        public SupportedDetailTypeAttribute(DetailType detailType)
        {
            m_DetailType = detailType;
        }

        public override Enum GetEnum()
        {
            return m_DetailType;
        }
    }
}
