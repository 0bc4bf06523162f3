/*
 * Adds two InvokeAsync overloads to the conditional synchronize context; both return nothing to
 * wait on.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Lang.Online.RequiredServices;

internal interface ISynchronizeContext : IConditionalSynchronizeContext
{
    void InvokeAsync(Action action);

    /// <summary>
    /// Passes the argument with the delegate, so callers need not capture it in a closure.
    /// </summary>
    void InvokeAsync<T>(Action<T> action, T arg);
}
