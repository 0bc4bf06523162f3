/*
 * Hands out loggers by the type the caller asks for. The make system and the make tasks receive it
 * as a parameter and pass it on rather than owning their loggers.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Build.DOLInternal.Logging
{
    /// <summary>
    /// The logger provider, as its users call it.
    /// </summary>
    public interface ILoggerProvider
    {
        T GetLogger<T>() where T : class;
    }
}
