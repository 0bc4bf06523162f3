/*
 * Validation result for one tag: its TagStates flags plus ErrorInfo messages.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Validation
{
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

    public interface ITagErrorInfo
    {
        ITag Tag { get; }

        TagStates States { get; }

        IEnumerable<ErrorInfo> Messages { get; }
    }
}
