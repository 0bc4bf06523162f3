/*
 * Validation result for one global constant: its GlobalConstantStates flags plus ErrorInfo
 * messages.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Validation
{
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;

    public interface IGlobalConstantErrorInfo
    {
        IGlobalConstant GlobalConstant { get; }

        GlobalConstantStates States { get; }

        IEnumerable<ErrorInfo> Messages { get; }
    }
}
