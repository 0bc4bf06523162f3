using System;
using System.Linq.Expressions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Utilities
{
    /// <summary>
    /// Multi-language texts of a resource class, named by an expression of the resource's property
    /// (() => Resources.Name): the text is the resource of that name in the class's resources, looked up in the
    /// culture it is shown in.
    /// </summary>
    public static class MultiLanguage
    {
        public static MultiLanguageString Load(Expression<Func<string>> resource)
        {
            if (!(resource?.Body is MemberExpression member))
            {
                throw new ArgumentException("The expression must name a resource property.", nameof(resource));
            }
            return new MultiLanguageString(member.Member.Name, member.Member.DeclaringType);
        }
    }
}
