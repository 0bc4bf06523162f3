/*
 * A disposable object that exposes a working context, so its owner must dispose it when finished.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.State;

namespace Siemens.Welrator.PlcLanguages.Opns
{
    #region Interfaces

    public interface IVarTableOpnsSupport : IDisposable
    {
        IWorkingContext WorkingContext { get; }
    }
    #endregion
}
